/*
 * Holds one mail template: its ID, mail type, content type, title, body and rewards, plus how it
 * expires. The expiry is given by an ExpireType together with both a relative TimeSpan and an
 * absolute DateTime.
 */
using System;
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class MailTemplateData
    {
        [DisplayName("模板ID")]
        public string TemplateID;
        [DisplayName("类型")]
        public MailType Type;
        [DisplayName("正文类型")]
        public MailContentType ContentType;
        /// <summary>
        /// Both ExpireTimeSpan and ExpireDateTime are always stored. Which of them matters is
        /// decided by whatever code reads ExpireType, not by this class.
        /// </summary>
        [DisplayName("失效类型")]
        public MailExpireType ExpireType;
        [DisplayName("失效时间")]
        public TimeSpan ExpireTimeSpan;
        [DisplayName("失效日期")]
        public DateTime ExpireDateTime;
        [DisplayName("标题")]
        public string Title;
        [DisplayName("正文")]
        public string Content;
        [DisplayName("奖励列表")]
        public List<Reward> Rewards;
    }
}

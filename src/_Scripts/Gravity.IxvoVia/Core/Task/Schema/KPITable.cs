/*
 * Configures one KPI type: how its value is computed, which function decides completion, its
 * category, a related KPI type and a note.
 */
using System;
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{
    public class KPIConfig
    {
        [DisplayName("KPI类型")]
        public KPIType Type;
        [DisplayName("计算方法")]
        public KPIValueOperation Operation;
        [DisplayName("判定函数")]
        public KPICompleteFunction Function;
        [DisplayName("类别")]
        public KPICategory Category;
        [DisplayName("关联KPI类型")]
        public KPIType RelatedType;
        [DisplayName("注释")]
        public string Description;
    }

}

/*
 * Pairs the current save-format version constant with a field for a save's version.
 */
using System;
using UnityEngine;

namespace Gravity.IxvoVia
{
    public class Version
    {
        /// <summary>
        /// 截止2015-07-08，存档的当前版本，当存档格式有变化时，需要更新
        /// </summary>
        public const string CurrentVersion = "1.0.0";
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public string saveVersion;
    }
}

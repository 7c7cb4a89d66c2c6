using UnityEngine;

namespace Test
{
    /// <summary>
    /// HashMergeMap节点中存储的元数据.
    /// </summary>
    public class NodeMetadata : MonoBehaviour, INodeMetadata
    {
        /// <summary>
        /// 节点类型.
        /// </summary>
        public MetadataType type;

        /// <summary>
        /// 关卡节点.
        /// </summary>
        public LevelData levelData;

        /// <summary>
        /// Boss关卡节点.
        /// </summary>
        public BossLevelData bossLevelData;

        /// <summary>
        /// 表现层节点
        /// </summary>
        public FxData fxData;

        /// <summary>
        /// Returns JSON for the current type. Only the data field matching that type goes in, and
        /// the others are ignored.
        /// </summary>
        public string GetJson()
        {
            var md = new Metadata();
            md.type = this.type;
            // A type value outside the listed cases leaves data null.
            switch(this.type)
            {
                case MetadataType.Level:
                    md.data = this.levelData;
                    break;
                case MetadataType.BossLevel:
                    md.data = this.bossLevelData;
                    break;
                case MetadataType.Fx:
                    md.data = this.fxData;
                    break;
            }
            var json = Gravity.JsonExtension.ToJsonWithTypeName(md);
            return json;
        }

        /// <summary>
        /// 主菜单节点类型.
        /// </summary>
        public enum MetadataType
        {
            /// <summary>
            /// 关卡节点.
            /// </summary>
            Level = 0,

            /// <summary>
            /// Boss关卡节点.
            /// </summary>
            BossLevel = 1,

            /// <summary>
            /// The values are fixed because Unity stores enum fields by number. Changing them
            /// alters nodes already set up in scenes and prefabs.
            /// </summary>
            Fx = 2,
        }

        /// <summary>
        /// 关卡节点.
        /// </summary>
        [System.Serializable]
        public class LevelData
        {
            /// <summary>
            /// 关卡索引.
            /// </summary>
            public int index;
        }

        /// <summary>
        /// 关卡节点.
        /// </summary>
        [System.Serializable]
        public class BossLevelData
        {
            /// <summary>
            /// 关卡索引.
            /// </summary>
            public int index;
            /// <summary>
            /// 开启所需的星星数.
            /// </summary>
            public int starNumber;
        }

        /// <summary>
        /// Data for an Fx node, picked by GetJson when type is Fx.
        /// </summary>
        [System.Serializable]
        public class FxData
        {
            public string fxName;
            public int duration;
        }

        /// <summary>
        /// 节点内容.
        /// </summary>
        public class Metadata
        {
            /// <summary>
            /// 节点类型.
            /// </summary>
            public MetadataType type;

            /// <summary>
            /// 节点数据.
            /// </summary>
            public object data;
        }
    }
}

/*
 * Turns small score items into coins while it is active. When its trigger meets an object with one
 * of targetTags whose ScoreItem is ScoreSmall1, it spawns collectablePrefab at the item, plays fx,
 * removes the item and shakes the camera. OnAddEffect extends the duration from game data.
 */
using UnityEngine;


    public class ScoreConvertEffect : BaseEffect
    {
        private const string effectName = "ScoreConvertEffect";
        public GameObject collectablePrefab;
        public GameObject fx;
        //碰撞坐标偏移，保持金币后方
        public Vector3 offset;

        /// <summary>
        /// Defaults to Point; a match on any of the listed tags lets the object through.
        /// </summary>
        [Tag]
        public string[] targetTags = new string[] { "Point" };

        public override string EffectName
        {
            get { return effectName; }
        }
        public override Gravity.IxvoVia.ModifyDataType ExtraDurationType
        {
            get
            {
                return Gravity.IxvoVia.ModifyDataType.None;
            }
        }
        private void OnTriggerEnter(Collider other)
        {
            bool findTag = false;
            for (int i = 0; i < targetTags.Length; ++i)
            {
                if (other.CompareTag(targetTags[i]))
                {
                    findTag = true;
                    break;
                }
            }
            if (!findTag)
            {
                return;

            }

            // The ScoreItem is looked up on the rigidbody when there is one, otherwise on the
            // collider itself.
            ScoreItem scoreItem = other.attachedRigidbody ?
                other.attachedRigidbody.GetComponent<ScoreItem>() :
                other.GetComponent<ScoreItem>();

            // 只有非5倍的物体会被转化
            if (scoreItem == null || scoreItem.gpeType != CollectableGPEType.ScoreSmall1)
            {
                return;
            }

            // offset is added to the item's position, and the fx uses its prefab's own rotation.
            CollectableItemSpawner.Instance.SpawnCoin(collectablePrefab, other.transform.position + offset, true);
            ParticlePool.Instance.CreateFx(fx, other.transform.position, fx.transform.rotation);

            // 销毁碰撞物

            scoreItem.Kill();
            // 相机抖动
            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect");
            }
        }

        public override void OnAddEffect()    
        {
            base.OnAddEffect();
            GameData gameData = GameData.Instance;
            if(gameData && (EffectDuration != 0))
            {
                    EffectDuration += gameData.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.DangerConvertExtraDuration);
                CurrentTimer = EffectDuration;
            }
        }

        /// <summary>
        /// Replaces the remaining time with the other's duration instead of adding to it, e.g. 2 s
        /// left and a 10 s pickup give 10.
        /// </summary>
        public bool CombineEffect(BaseEffect other)
        {
			CurrentTimer = other.EffectDuration;
            return true;
        }
    }

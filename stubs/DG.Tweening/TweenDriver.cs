// Stand-in for DOTween's hidden tween manager: a DontDestroyOnLoad MonoBehaviour that moves every tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Created with the first tween; steps the live tweens in Update with the scaled frame time.</summary>
    internal class TweenDriver : MonoBehaviour
    {
        private static TweenDriver instance;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenDriver>();
            }

            instance.tweens.Add(tween);
        }

        private void Update()
        {
            // Tweens started by a callback during this frame begin on the next one.
            var running = tweens.ToArray();
            tweens.Clear();
            float deltaTime = Time.deltaTime;
            foreach (var tween in running)
            {
                if (tween.Step(deltaTime))
                {
                    tweens.Add(tween);
                }
            }
        }
    }
}

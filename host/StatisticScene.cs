// The level-result scenes ("Statistic" for a story level, "EndlessStatistic" for an endless run), built in code.
using UnityEngine;

namespace IxvoVia.Host
{
    public static class StatisticScene
    {
        public const string StoryName = "Statistic";
        public const string EndlessName = "EndlessStatistic";

        public static void BuildStory()
        {
        }

        public static void BuildEndless()
        {
        }
    }
}

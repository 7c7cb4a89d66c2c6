/*
 * TutorialItemData holds a single hint text string.
 */
namespace Gravity.IxvoVia
{
    public class TutorialItemData
    {
        public string hintDesc;

    }
}

/*
 * Every timeSpan seconds it reads a coin-count parameter from game data and, if that value is
 * nonzero, bursts that many coins toward the player's current pet and plays the pet effect.
 * Spawning stops once the running total exceeds maxNumber.
 */
using UnityEngine;

public class GoldCreator : MonoBehaviour
{
    public float timeSpan = 10f;

    public int maxNumber;

    private int currentCreatedNumber;

    private Timer timer;

    private void Start()
    {
        timer = new Timer(timeSpan,false);
    }

    private void Update()
    {
        if (currentCreatedNumber > maxNumber)
        {
            return;
        }

        timer.Update();
        if (timer.IsEnd)
        {
            timer.Reset();

            float leftNumberFloat = GameData.Instance.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.CreatCoinNumber);

            // The total grows before the zero check, so 2.6 adds 3, while a value near zero adds
            // nothing and skips the burst.
            currentCreatedNumber += Mathf.RoundToInt(leftNumberFloat);

            if (Mathf.Approximately(leftNumberFloat, 0))
            {
                return;
            }
            Transform target = PlayerController.Instance.customization.currentPet.transform;
            GameElementSplineMove.Instance.ApplyCoinExplode(Vector3.zero, target, Mathf.RoundToInt(leftNumberFloat));
            PlayerController.Instance.customization.PlayPetEffect();
        }
    }
}

/*
 * Counts obstacles the player gets past, by direction, for task data. Four direction sensors start
 * disabled. When the player enters this object's own trigger they are all enabled, and a later
 * trigger on one sensor reports its direction. The side sensors add to SideOverObstacle and the
 * top sensor adds to JumpOverObstacle.
 */
using UnityEngine;
using Gravity.IxvoVia;

public class ObstacleAvoidSensor : MonoBehaviour 
{
    public enum AvoidType
    {
        Fail,
        Top,
        Down,
        Left,
        Right,
    }

    public SensorController topSensor;
    public SensorController downSensor;
    public SensorController leftSensor;
    public SensorController rightSensor;

    void Start()
    {
        if (topSensor)
        {
            topSensor.TriggerEnter += TopSensorTriggerEnter;
        }

        if (downSensor)
        {
            downSensor.TriggerEnter += DownSensorTriggerEnter;
        }

        if (leftSensor)
        {
            leftSensor.TriggerEnter += LeftSensorTriggerEnter;
        }

        if (rightSensor)
        {
            rightSensor.TriggerEnter += RightSensorTriggerEnter;
        }

        // Disabled at start so that a sensor reacts only after the player has entered this
        // object's trigger.
        topSensor.SetEnable(false);
        if (downSensor) downSensor.SetEnable(false);
        if (leftSensor) leftSensor.SetEnable(false);
        if (rightSensor) rightSensor.SetEnable(false);
    }

    void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged Player enable the sensors.
        if(!other.CompareTag("Player"))
        {
            return;
        }
        topSensor.SetEnable(true);
        if (downSensor) downSensor.SetEnable(true);
        if (leftSensor) leftSensor.SetEnable(true);
        if (rightSensor) rightSensor.SetEnable(true);
    }

    void DownSensorTriggerEnter(Collider obj)
    {
        UpdateDataToTask(AvoidType.Down);
    }

    void RightSensorTriggerEnter(Collider obj)
    {
        UpdateDataToTask(AvoidType.Right);
    }

    void LeftSensorTriggerEnter(Collider obj)
    {
        UpdateDataToTask(AvoidType.Left);
    }

    void TopSensorTriggerEnter(Collider obj)
    {
        UpdateDataToTask(AvoidType.Top);
    }

    private void UpdateDataToTask(AvoidType type)
    {
        var taskModle = TaskViewModel.Instance;
        if (!taskModle)
        {
            return;
        }

        // Down and Fail match no case, so they add nothing.
        switch(type)
        {
            case AvoidType.Left:
            case AvoidType.Right:
                taskModle.AddData(1, KPIType.SideOverObstacle);
                break;
            case AvoidType.Top:
                taskModle.AddData(1, KPIType.JumpOverObstacle);
                break;
        }
    }
}

using UnityEngine;

// Very simple lil' script that sets the sparks the same values as the target wheel's script

[System.Serializable]
public class SparkScript : MonoBehaviour
{
    [System.NonSerialized]
    public Transform target;
    CarWheelScript wheelScript;
    void Update()
    {
        if (target)
            if (!wheelScript)
                wheelScript = (CarWheelScript)target.GetComponent(typeof(CarWheelScript));
            else
            {
                transform.position = ((CarWheelScript)target.GetComponent(typeof(CarWheelScript))).sparkPos;
                transform.rotation = ((CarWheelScript)target.GetComponent(typeof(CarWheelScript))).sparkRot;
            }
    }
}

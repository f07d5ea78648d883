/*
 * On start, uses PlayerData.missionLevel as an index into both arrays: it activates that level's
 * single object and deactivates that level's group, so both arrays need an entry for every level
 * reached.
 */
using UnityEngine;

public class SetObjActiveOnLevel : MonoBehaviour
{
    public GameObject[] setActiveObj;

    [System.Serializable]
    public class InactiveObjects
    {
        public GameObject[] objects;
    }

    public InactiveObjects[] setInactiveObj;

    void Start()
    {
        // For example, missionLevel 2 activates setActiveObj[2] and hides each object in
        // setInactiveObj[2].objects.
        if (setActiveObj[PlayerData.missionLevel] != null)
        {
            setActiveObj[PlayerData.missionLevel].SetActive(true);
        }

        if (setInactiveObj[PlayerData.missionLevel] != null)
        {
            foreach (var gObj in setInactiveObj[PlayerData.missionLevel].objects)
            {
                gObj.SetActive(false);
            }
        }
    }
}

using UnityEngine;

public class LayerChecker : MonoBehaviour
{
    public UILabel m_LayerOutput;           //where we'll dump our output text

	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        //grab the array of objects in the starting scene
        GameObject[] SpawnedObjects = GameObject.FindObjectsOfType<GameObject>();

        //clear the output text
        m_LayerOutput.text = string.Empty;

        //loop through the layers
        for (int i = 8; i < 32; i++)
        {
            //clear the count
            int layerCount=0;

            //go through the objects
            foreach (GameObject obj in SpawnedObjects)
            {
                //count the objects by layer
                if (obj.layer == i)
                {
                    layerCount++;
                }
            }

            m_LayerOutput.text += string.Format("\nLayer {0}: has {1} items", LayerMask.LayerToName(i), layerCount);
        }
	}
}

using UnityEngine;

/// <summary>
/// Builds a tether of spring sections that ends in a single hinge section attached to the target.
/// </summary>
public class SpringTetherInstantiator : MonoBehaviour
{
	[SerializeField]
	GameObject Player;
	[SerializeField]
	int IntersectionCount;
	
	// We need a HingeJoint with both rigidbodies having infinite mass, such that the last element is really rigid, and there's no rips in the tether
	[SerializeField]
	GameObject StretchyPrefab; 
	[SerializeField]
	GameObject HingeJointPrefab;
	public void SpawnTether(GameObject targetObject, float restingLength, ref GameObject[] Sections)
	{
		Vector3 PlayerPosition = Player.transform.position;
        Vector3 connectionPointOffset = targetObject.GetComponent<TetheringInfo>().ConnectionPoint;
        Vector3 TargetPosition = targetObject.transform.position + connectionPointOffset;
		
		Sections = new GameObject[IntersectionCount];
		
		if (IntersectionCount > 0)
		{
			for(int i = 0; i < IntersectionCount; i++)
            {
				Vector3 relativePos = restingLength * (TargetPosition - PlayerPosition).normalized * (i + 0.3f) / (IntersectionCount + 0.3f);
				Vector3 sectionPos = PlayerPosition + relativePos;
				// Only the last section uses the hinge prefab, so that the end joint stays rigid.
				if(i == IntersectionCount - 1)
                {
					Sections[i] = Instantiate(HingeJointPrefab, sectionPos, Player.transform.rotation, transform);
                }
				else
				{
					Sections[i] = Instantiate(StretchyPrefab, sectionPos, Player.transform.rotation, transform);
				}
            }						
			
			Vector3 TargetContainer = targetObject.transform.position;
			//An offset is needed to the position to ensure the joints don't go into the sphere -> they explode
			targetObject.transform.position = PlayerPosition + restingLength * ((IntersectionCount - 0.9f) / (IntersectionCount)) * (TargetPosition - PlayerPosition).normalized - connectionPointOffset;

			//the first HingeJoint is needed to calculate everything Eg the spawning positions of too many tether elements are skewed if this isn't there
			HingeJoint hingeJoint = Player.AddComponent<HingeJoint>();
			hingeJoint.connectedBody = Sections[0].GetComponent<Rigidbody>();
			hingeJoint.axis = new Vector3(0, 0, 0);
		
			//Apply connection logic to section joints
			for (int i = 0; i < IntersectionCount - 1; i++)
			{
				Sections[i].GetComponent<SpringJoint>().connectedBody = Sections[i + 1].GetComponent<Rigidbody>();
			}
			
			//Connect the last element with the target object
			Sections[IntersectionCount - 1].GetComponent<HingeJoint>().connectedBody = targetObject.GetComponent<Rigidbody>();
			
			// The sections are re-spaced evenly along the real player-to-target line before the
			// target is restored.
			for (int i = 0; i < IntersectionCount; i++)
			{
				Vector3 relativePos = TargetPosition - PlayerPosition;
				relativePos *= (i + 1f) / (IntersectionCount + 1f);
				Sections[i].transform.position = PlayerPosition + relativePos;
			}
			targetObject.transform.position = TargetContainer;
        }
    }
	
    public void DestroyTether(ref GameObject[] Sections)
    {
        Destroy(Player.GetComponent<HingeJoint>());

        foreach (GameObject Section in Sections)
        {
            Destroy(Section);
        }
    }
}

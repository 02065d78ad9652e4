using UnityEngine;

/// <summary>
/// Builds a tether that alternates spring and fixed sections between the player and a target.
/// </summary>
public class MixedTetherInstantiator : MonoBehaviour
{
    [SerializeField]
    GameObject Player;
    [SerializeField]
    int IntersectionCount;

    //We need a joint that is just a connector with no properties of its own
    [SerializeField]
    GameObject StretchyPrefab;
    [SerializeField]
    GameObject SolidPrefab;

    public void SpawnTether(GameObject targetObject, float restingLength, ref GameObject[] Sections)
    {
        Vector3 PlayerPosition = Player.transform.position;
        Vector3 connectionPointOffset = targetObject.GetComponent<TetheringInfo>().ConnectionPoint;
        Vector3 TargetPosition = targetObject.transform.position + connectionPointOffset;

        // The caller's array is replaced. When IntersectionCount is zero or less, it stays empty
        // and no joint is added.
        Sections = new GameObject[IntersectionCount];

        if (IntersectionCount > 0)
        {
            for (int i = 0; i < IntersectionCount; i++)
            {
                // The sections are spread over the resting length. For example, with 4 sections,
                // section 0 sits at 0.3/4.3 of the length.
                Vector3 relativePos = restingLength * (TargetPosition - PlayerPosition).normalized * (i + 0.3f) / (IntersectionCount + 0.3f);
                Vector3 sectionPos = PlayerPosition + relativePos;
                // Even indices use StretchyPrefab with a SpringJoint; odd indices use SolidPrefab
                // with a FixedJoint.
                if (i % 2 != 0)
                {
                    Sections[i] = Instantiate(SolidPrefab, sectionPos, Player.transform.rotation, transform);
                }
                else
                {
                    Sections[i] = Instantiate(StretchyPrefab, sectionPos, Player.transform.rotation, transform);
                }
            }

            // The target is moved temporarily to resting length so that joints anchor at that
            // distance, then restored afterwards.
            Vector3 TargetContainer = targetObject.transform.position;
            //An offset is needed to the position to ensure the joints don't go into the sphere -> they explode
            targetObject.transform.position = PlayerPosition + restingLength * (TargetPosition - PlayerPosition).normalized - connectionPointOffset;

            //the first HingeJoint is needed to calculate everything Eg the spawning positions of too many tether elements are skewed if this isn't there
            HingeJoint hingeJoint = Player.AddComponent<HingeJoint>();
            hingeJoint.connectedBody = Sections[0].GetComponent<Rigidbody>();
            // A zero axis makes the hinge act as a plain connector.
            hingeJoint.axis = new Vector3(0, 0, 0);

            //Apply connection logic to section joints
            for (int i = 0; i < IntersectionCount - 1; i++)
            {
                if(i % 2 == 0)
                {
                    Sections[i].GetComponent<SpringJoint>().connectedBody = Sections[i + 1].GetComponent<Rigidbody>();
                }
                else
                {
                    Sections[i].GetComponent<FixedJoint>().connectedBody = Sections[i + 1].GetComponent<Rigidbody>();
                }              
            }

            //Connect the last element with the target object
            if(IntersectionCount % 2 != 0)
            {
                Sections[IntersectionCount - 1].GetComponent<SpringJoint>().connectedBody = targetObject.GetComponent<Rigidbody>();
            }
            else
            {
                Sections[IntersectionCount - 1].GetComponent<FixedJoint>().connectedBody = targetObject.GetComponent<Rigidbody>();
            }

            // After the joints connect, the sections are re-spaced evenly along the real distance.
            // For example, with 3 sections they sit at 1/4, 2/4 and 3/4.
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
        // Removes only the first Joint found on the player.
        Destroy(Player.GetComponent<Joint>());

        foreach (GameObject Section in Sections)
        {
            Destroy(Section);
        }
    }
}

/*
 * At Start, builds a chain of spring-jointed sections from the player to the sphere. It places the
 * sections along the line, links player, sections and target in order, then spaces the sections
 * evenly over the real distance and puts the target back.
 */
using UnityEngine;

public class TetherInstantiator : MonoBehaviour
{
	[SerializeField]
	GameObject Player;
	[SerializeField]
	GameObject Sphere;
	[SerializeField]
	int IntersectionCount;
	[SerializeField]
	GameObject SectionPrefab;
	[SerializeField]
	float RestLength;

	GameObject[] Sections;

	private void Start()
	{
		SpawnTether(Sphere);
	}

	private void SpawnTether(GameObject targetObject)
	{
		// A count of zero or less builds nothing and leaves Sections null.
		if (IntersectionCount > 0)
		{
			Sections = new GameObject[IntersectionCount];

			for (int i = 0; i < IntersectionCount; i++)
			{
				// Example: with RestLength 6 and two sections, they start 2 and 4 units toward the
				// target.
				Vector3 relativePos = RestLength * (targetObject.transform.position - Player.transform.position).normalized * (i + 1f) / (IntersectionCount + 1f);
				Vector3 sectionPos = Player.transform.position + relativePos;
				Sections[i] = Instantiate(SectionPrefab, sectionPos, Player.transform.rotation, transform);
			}			
			
			Vector3 TargetContainer = targetObject.transform.position;
			// While the joints are linked, the target sits exactly RestLength from the player in
			// its own direction. TargetContainer keeps its real position.
			targetObject.transform.position = Player.transform.position + RestLength * (targetObject.transform.position - Player.transform.position).normalized;

			SpringJoint spring = Player.AddComponent<SpringJoint>();
			spring.connectedBody = Sections[0].GetComponent<Rigidbody>();
			// Only the player's joint gets these values. Each section's SpringJoint keeps the
			// prefab's settings.
			spring.spring = 120;
			spring.damper = 2;

			for (int i = 0; i < IntersectionCount - 1; i++)
			{
				Sections[i].GetComponent<SpringJoint>().connectedBody = Sections[i + 1].GetComponent<Rigidbody>();
			}

			// The section prefab must carry a SpringJoint and a Rigidbody, and the target must
			// carry a Rigidbody.
			Sections[IntersectionCount - 1].GetComponent<SpringJoint>().connectedBody = targetObject.GetComponent<Rigidbody>();

			// The sections are re-spaced along the stored target distance, since the target is
			// still at rest length at this point.
			for (int i = 0; i < IntersectionCount; i++)
			{
				Vector3 relativePos = TargetContainer - Player.transform.position;
				// Example: with the target 9 units away and two sections, they end up 3 and 6
				// units from the player.
				relativePos *= (i + 1f) / (IntersectionCount + 1f);
				Sections[i].transform.position = Player.transform.position + relativePos;
			}
			targetObject.transform.position = TargetContainer;
        }
    }
}

/*
 * Each LateUpdate copies the Wall2D's endpoints into the Rule2D, skipping while either is unset.
 */
using UnityEngine;
using Dest.Math;

public class Wall2DWithRule2D : MonoBehaviour
{
	public Wall2D wall2D;
	public Rule2D rule2D;

	void LateUpdate()
	{
		if (wall2D == null || rule2D == null)
		{
			return;
		}

		rule2D.SetPoints(wall2D.startPoint, wall2D.endPoint);
	}
}

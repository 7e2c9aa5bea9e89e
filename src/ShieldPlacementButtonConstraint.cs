using UnityEngine;

/// <summary>
/// This class handles the constraint on the set mode done button.
/// Both Shields must be placed.
/// </summary>
public class ShieldPlacementButtonConstraint : ButtonConstraint
{
	public override bool CheckConstraint()
	{
		// A value of -1 means the shield has not been placed, and the table shield is checked
		// first.
		if (user.getTableShieldLocation() == -1)
		{
			warningText.text = "Please place the table shield";
			return false;
		}

		if (user.getCeilingShieldLocation() == -1)
		{
			warningText.text = "Please place the ceiling shield";
			return false;
		}
		return true;
	}
}

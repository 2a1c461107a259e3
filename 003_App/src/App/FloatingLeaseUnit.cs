namespace App
{
	/// <summary>
	/// The unit of a floating lease period, in the order of the unit combo's items.
	/// </summary>
	internal enum FloatingLeaseUnit
	{
		Minutes, Hours, Days,
	}
}

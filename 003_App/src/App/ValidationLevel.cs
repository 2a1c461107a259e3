namespace App
{
	internal enum ValidationLevel
	{
		Normal,
	}
}

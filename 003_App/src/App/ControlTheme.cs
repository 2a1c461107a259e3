namespace App
{
	/// <summary>
	/// The text form in which the form shows and reads a machine code. Encoded is the Base32 form
	/// and Utf8 the plain-text form, as the form's readers and writers pair them.
	/// </summary>
	internal enum ControlTheme
	{
		Base64 = 0,
		Base32 = 1, Encoded = Base32,
		Ascii = 2, Utf8 = Ascii,
	}
}

namespace PelveVia.Ui
{
	/// <summary>
	/// Summary description for FreezingTransformationType.
	/// </summary>
	public enum FreezingTransformationType
	{
		/// <summary>
		/// The values are explicit, so their numbers stay fixed even if members are reordered.
		/// </summary>
		None=0,
		GrayScale=1
	}
}

namespace BrilaRix.Model.LabelNs
{
	/// <summary>
	/// Pen pattern.
	/// </summary>
	public enum PenPattern
	{
		/// <summary>
		/// The solid.
		/// </summary>
		Solid,

		/// <summary>
		/// The double.
		/// </summary>
		Double,

		/// <summary>
		/// The dotted.
		/// </summary>
		Dotted,

		/// <summary>
		/// The dashed.
		/// </summary>
		Dashed
	}
}

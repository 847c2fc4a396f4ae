namespace BrilaRix.Model.DB
{
	/// <summary>
	/// Singleton row holding the stored schema version; the constructor fixes the key so only one
	/// record exists.
	/// </summary>
	public class DbVersion : PersistentEntity
	{
		/// <summary>
		/// Gets or sets the version.
		/// </summary>
		/// <value>
		/// The version.
		/// </value>
		public virtual long Version { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DbVersion"/> class.
		/// </summary>
		public DbVersion()
		{
            // Fixed key 1 so every save and load targets the same single row.
            Id = 1;
            Version = 1;
		}
	}
}

namespace StoryPlay.Legacy
{
	/// <summary>
	/// Text settings of the story labels.
	/// </summary>
	public static class VGuiLabel
	{
		/// <summary>
		/// True when the labels show one-byte (ASCII) characters only.
		/// </summary>
		public static bool AreOneByteCharacters { get; set; }
	}
}

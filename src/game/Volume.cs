namespace game
{
	//Two possible volume values for sound effect and music
	public enum Volume
	{
		/// <summary>
		/// Off is 0 and On is 1, so casting to int gives a 0/1 flag.
		/// </summary>
		Off = 0,
		On
	}
}

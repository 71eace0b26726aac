/// <summary>
/// Encodes text kept on the device (PlayerPrefs) so that it is not stored in plain form.
/// </summary>
public class VLSecurityUtil
{
	public static string Encode(string text)
	{
		return Crypt.CryptTkd(text);
	}

	public static string Decode(string encoded)
	{
		return Crypt.DecryptTkd(encoded);
	}
}

/*
 * Reads a whole file into a byte array. It returns null when the file does not exist, and also
 * when reading throws an IOException, which it asserts first.
 */
using System.IO;

public static class LocalFile
{
    
    //ファイルを読む
    public static byte[] readBinary(string fileName)
    {
        if (!File.Exists(fileName))
        {
            //ファイルがないのは正常なので、エラーはとらないようにする
            return null;
        }

        byte[] data;
        try
        {
            data = File.ReadAllBytes(fileName);
        }
        //アクセス失敗
        catch (IOException io)
        {
            Utility.ASSERT_MESS(false, "IOException " + io.Message);
            return null;
        }
        return data;
    }

}//public class LocalFile

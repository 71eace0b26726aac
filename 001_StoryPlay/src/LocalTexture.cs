using System;
using UnityEngine;


public static class LocalTexture
{

    //ファイルからテクスチャーを読み込む
    //data        画像データ
    //textureName 指定画像名(Path無し)
    //成功したらtrue
    public static Boolean readTexture2D(string fileName, ref Texture2D refTexture)
    {

        // Null covers both a missing file and a read failure.
        byte[] tData = LocalFile.readBinary(fileName);

        // An empty file counts as failure. The LoadImage result is not checked, so undecodable
        // bytes still return true.
        if (tData != null && tData.Length > 0)
        {
            //イメージ入力
            refTexture.LoadImage(tData);
            return true;
        }

        //失敗
        return false;
    }


}//public static class LocalTexture

/*
 * Reads a character's drawing config from LitJson data into a model file name, a list of texture
 * file names and a physics file name, and hands them out by getter. SetConfig clears the old
 * values and then reads each part separately, each inside its own try/catch that only logs, so a
 * missing or malformed key leaves that part null or empty while the others still load. The texture
 * getters return null instead of throwing for an index outside the list.
 */
using System.IO;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// キャラクター描画定数データクラス.
/// </summary>
public class CharacterConfigData
{
    /// <summary>
    /// 名前キー.
    /// </summary>
    const string NAME = "name";

    /// <summary>
    /// IDキー.
    /// </summary>
    const string ID = "id";
    
    /// <summary>
    /// モデルキー.
    /// </summary>
    const string MODEL = "model";

    /// <summary>
    /// テクスチャキー.
    /// </summary>
    const string TEXTURES = "textures";

    /// <summary>
    /// 物理演算キー.
    /// </summary>
    const string PHYSICS = "physics";    

    /// <summary>
    /// テクスチャ数.
    /// </summary>
    public int TextureNum { get { return textureNameList.Count; } }

    // ファイル名.

    /// <summary>
    /// タイプ名.
    /// </summary>
    private string configType;

    /// <summary>
    /// コンフィグ名.
    /// </summary>
    private string configName;

    /// <summary>
    /// モデルファイル名.
    /// </summary>
    string modelName;

    /// <summary>
    /// 物理演算ファイル名.
    /// </summary>
    string physicsName;

    /// <summary>
    /// テクスチャファイル名リスト.
    /// </summary>
    List<string> textureNameList = new List<string>();

    /// <summary>
    /// モデルファイル名取得.
    /// </summary>
    public string GetModelName()
    {
        // Null until SetConfig finds the "model" key, and again after DisposeConfig.
        return this.modelName;
    }

    /// <summary>
    /// 物理演算ファイル名取得.
    /// </summary>
    public string GetPhysicsName()
    {
        return this.physicsName;
    }

    /// <summary>
    /// テクスチャ数取得.
    /// </summary>
    public int GetTextureNum()
    {
        return textureNameList.Count;
    }
    
    /// <summary>
    /// テクスチャファイル名取得.
    /// </summary>
    public string GetTextureName(int index)
    {
        // An index below zero or at least the list count makes the indexer throw; the exception is
        // logged, and null is returned.
        try
        {
            return textureNameList[index];
        }
        catch
        {
            Debug.Log("ThisJsonData is Not Texture.");
        }
        return null;
    }

    /// <summary>
    /// テクスチャファイル名取得.
    /// </summary>
    public string GetTextureNameWithoutExtension(int index)
    {
        try
        {
            // For the stored "tex_00.png" this returns "tex_00"; GetTextureNameExtension returns
            // ".png".
            return Path.GetFileNameWithoutExtension(textureNameList[index]);
        }
        catch
        {
            Debug.Log("ThisJsonData is Not Texture.");
        }
        return null;
    }

    /// <summary>
    /// テクスチャファイル名取得.
    /// </summary>
    public string GetTextureNameExtension(int index)
    {
        try
        {
            return Path.GetExtension(textureNameList[index]);
        }
        catch
        {
            Debug.Log("ThisJsonData is Not Texture.");
        }
        return null;
    }

    /// <summary>
    /// コンフィグ情報を読み込み.
    /// </summary>
    public void SetConfig(JsonData json)
    {
        // Null input returns before DisposeConfig, so the earlier config stays in place.
        if (json == null) return;

        // Clearing first stops the texture list from collecting entries from a previous config.
        DisposeConfig();
        
        // モデル.
        SetModelName(json);

        // テクスチャ.
        SetTexture(json);

        // 物理演算.
        SetPhysicsName(json);
    }

    /// <summary>
    /// モデル情報読み込み.
    /// </summary>
    private void SetModelName(JsonData json)
    {
        try
        {
            modelName = json[MODEL].ToString();
        }
        catch
        {
            Debug.Log("ThisJsonData is Not Model.");
        }
    }

    /// <summary>
    /// テクスチャ情報読み込み.
    /// </summary>
    private void SetTexture(JsonData json)
    {
        try
        {
            // A non-array "textures" value adds nothing; if reading stops partway, the names added
            // so far remain.
            if (json[TEXTURES].IsArray)
            {
                int drawableNum = json[TEXTURES].Count;
                for (int i = 0; i < drawableNum; i++)
                {
                    string path = json[TEXTURES][i].ToString();
                    // Only the file name is kept, so "a/b/tex_00.png" is stored as "tex_00.png".
                    textureNameList.Add(Path.GetFileName(path));
                }
            }
        }
        catch
        {
            Debug.Log("ThisJsonData is Not Texture.");
        }
    }
    
    /// <summary>
    /// 物理演算情報読み込み.
    /// </summary>
    private void SetPhysicsName(JsonData json)
    {
        try
        {
            physicsName = json[PHYSICS].ToString();
        }
        catch
        {
            Debug.Log("ThisJsonData is Not Physics.");
        }
    }

    /// <summary>
    /// コンフィグ情報解放.
    /// </summary>
    public void DisposeConfig()
    {
        // The texture count becomes zero, and the name getters return null until the next
        // SetConfig.
        textureNameList.Clear();
        configType = null;
        configName = null;
        modelName = null;
        physicsName = null;
    }
}

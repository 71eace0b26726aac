/*
 * Keeps two snapshots of per-layer avatar state: Now holds the state first loaded, and Edit holds
 * the working copy. SetInitData writes both snapshots. SetPutOnData and SetPutOffData write only
 * Edit, and flag a layer as edited when it differs from Now. GetEditData then walks the layers and
 * splits the edited ones into put-on and put-off closet id lists.
 */
using System.Collections.Generic;
using System.Linq;

public class AvatarTemporary
{
    /// <summary>
    /// Num is the snapshot count and sizes avatarTemp.
    /// </summary>
    public enum ETemp
    {
        Now,
        Edit,
        Num,
    }

    /// <summary>
    /// Holds per-layer arrays indexed by the layer's enum value, with one slot more than the layer
    /// count.
    /// </summary>
    public class AvatarTempData
    {
        int[] itemIds;
        int[] closetIds;
        bool[] edits;

        public AvatarTempData()
        {
            var layerValues = Utility.GetValues<AvatarLayerInfo.Layer>();
            int num = layerValues.Count() + 1;
            itemIds = new int[num];
            closetIds = new int[num];
            edits = new bool[num];
        }

        public int Count()
        {
            var layerValues = Utility.GetValues<AvatarLayerInfo.Layer>();
            return layerValues.Count() + 1;
        }

        /// <summary>
        /// An out-of-range layer is caught and reported through Utility.ASSERT instead of being
        /// thrown.
        /// </summary>
        public void Set(AvatarLayerInfo.Layer layerId, int itemId, int closetId, bool edit)
        {
            try
            {
                int idx = (int)layerId;
                itemIds[idx] = itemId;
                closetIds[idx] = closetId;
                edits[idx] = edit;
            }
            catch (System.IndexOutOfRangeException)
            {
                Utility.ASSERT(false);
            }
        }

        /// <summary>
        /// An item id and closet id of zero mean nothing is worn on that layer.
        /// </summary>
        public void Reset()
        {
            int length = Count();
            for (int i = 0; i < length; i++)
            {
                itemIds[i] = 0;
                closetIds[i] = 0;
                edits[i] = false;
            }
        }

        public int GetItemId(AvatarLayerInfo.Layer layerId)
        {
            try
            {
                int idx = (int)layerId;
                return itemIds[idx];
            }
            catch (System.ArgumentOutOfRangeException)
            {
                Utility.ASSERT(false);
            }
            return 0;
        }

        public int GetClosetId(AvatarLayerInfo.Layer layerId)
        {
            try
            {
                int idx = (int)layerId;
                return closetIds[idx];
            }
            catch (System.ArgumentOutOfRangeException)
            {
                Utility.ASSERT(false);
            }
            return 0;
        }

        /// <summary>
        /// Returns the stored array itself, so a caller that changes it changes this snapshot.
        /// </summary>
        public int[] GetClosetIds()
        {
            return closetIds;
        }

        public bool IsEdit(AvatarLayerInfo.Layer layerId)
        {
            try
            {
                int idx = (int)layerId;
                return edits[idx];
            }
            catch (System.ArgumentOutOfRangeException)
            {
                Utility.ASSERT(false);
            }
            return false;
        }
    }

    AvatarTempData[] avatarTemp;

    public AvatarTemporary()
    {
        avatarTemp = new AvatarTempData[(int)ETemp.Num];
        avatarTemp[(int)ETemp.Now] = new AvatarTempData();
        avatarTemp[(int)ETemp.Edit] = new AvatarTempData();
    }

    public void Reset()
    {
        avatarTemp[(int)ETemp.Now].Reset();
        avatarTemp[(int)ETemp.Edit].Reset();
    }

    /// <summary>
    /// 取得した直後にセットする(編集フラグはfalseとする)
    /// </summary>
    /// <param name="layerId"></param>
    /// <param name="itemId"></param>
    /// <param name="closetId"></param>
    public void SetInitData(AvatarLayerInfo.Layer layerId, int itemId, int closetId)
    {
        avatarTemp[(int)ETemp.Now].Set(layerId, itemId, closetId, false);
        avatarTemp[(int)ETemp.Edit].Set(layerId, itemId, closetId, false);
    }

    /// <summary>
    /// 装着時に編集データをセットする(変更点があれば編集フラグはtrueとする)
    /// </summary>
    /// <param name="layerId"></param>
    /// <param name="itemId"></param>
    /// <param name="closetId"></param>
    public void SetPutOnData(AvatarLayerInfo.Layer layerId, int itemId, int closetId)
    {
        int beforeClosetId = avatarTemp[(int)ETemp.Now].GetClosetId(layerId);
        int beforeItemId = avatarTemp[(int)ETemp.Now].GetItemId(layerId);
        bool edit = true;
        if (beforeClosetId == closetId && beforeItemId == itemId)
        {
            edit = false;
        }
        avatarTemp[(int)ETemp.Edit].Set(layerId, itemId, closetId, edit);
    }


    /// <summary>
    /// 外す時に編集データをセットする(変更点があれば編集フラグがrueとする) 
    /// </summary>
    /// <param name="layerId"></param>
    /// <param name="closetId"></param>
    public void SetPutOffData(AvatarLayerInfo.Layer layerId, int closetId)
    {
        int beforeClosetId = avatarTemp[(int)ETemp.Now].GetClosetId(layerId);
        int beforeItemId = avatarTemp[(int)ETemp.Now].GetItemId(layerId);
        bool edit = true;
        if (beforeClosetId == 0 && beforeItemId == 0)
        {
            edit = false;
        }
        avatarTemp[(int)ETemp.Edit].Set(layerId, 0, closetId, edit);
    }

    public int GetInitItemId(AvatarLayerInfo.Layer layerId)
    {
        return avatarTemp[(int)ETemp.Now].GetItemId(layerId);
    }

    public int GetInitClosetId(AvatarLayerInfo.Layer layerId)
    {
        return avatarTemp[(int)ETemp.Now].GetClosetId(layerId);
    }

    /// <summary>
    /// 初期装着レイヤー一覧を取得する(重複あり、AvatarLayerInfo.Layer.Num分の数)
    /// </summary>
    /// <returns></returns>
    public int[] GetInitClosetIds()
    {
        return avatarTemp[(int)ETemp.Now].GetClosetIds();
    }

    /// <summary>
    /// 初期装着レイヤー一覧を取得する(重複なし、直ぬぎのClosetNO.0は除去する)
    /// </summary>
    /// <returns></returns>
    public int[] GetInitPutOnClosetIds()
    {
        // Example: closet ids {0, 4, 4, 9} give {4, 9}. Zeros are dropped and duplicates collapse.
        int[] closetIds = avatarTemp[(int)ETemp.Now].GetClosetIds();
        int length = closetIds.Length;
        if (0 < length)
        {
            List<int> ids = new List<int>();
            for (int i = 0; i < length; i++)
            {
                if (closetIds[i] != 0)
                {
                    ids.Add(closetIds[i]);
                }
            }
            return ids.Distinct().ToArray();
        }
        return null;
    }

    /// <summary>
    /// 編集データをパースする、取り外し分と装着分のClosetId一覧を取得する(装着時について、AvatarLayerInfo.Layer.Num分のカテゴリの数以下の数、直カテゴリの数は除外して返す)
    /// </summary>
    /// <param name="putOnIds"></param>
    /// <param name="putOffIds"></param>
    /// <returns>編集ありの場合return true(</returns>
    public bool GetEditData(out int[] putOnIds, out int[] putOffIds)
    {
        Utility.ASSERT(avatarTemp[(int)ETemp.Now].Count() == avatarTemp[(int)ETemp.Edit].Count());
        putOnIds = null;
        putOffIds = null;
        List<int> putOffClosetIds = new List<int>();
        List<int> putOnClosetIds = new List<int>();
        var layerValues = Utility.GetValues<AvatarLayerInfo.Layer>();
        foreach (AvatarLayerInfo.Layer layerId in layerValues)
        {
            if (AvatarLayerInfo.IsBaseBody(layerId))
            {
                continue;
            }
            if (avatarTemp[(int)ETemp.Edit].IsEdit(layerId))
            {
                int itemId = avatarTemp[(int)ETemp.Edit].GetItemId(layerId);
                if (itemId == 0)
                {
                    putOffClosetIds.Add(avatarTemp[(int)ETemp.Edit].GetClosetId(layerId));
                }
                else
                {
                    putOnClosetIds.Add(avatarTemp[(int)ETemp.Edit].GetClosetId(layerId));
                }
            }
        }
        if (0 < putOnClosetIds.Count)
        {
            putOnIds = putOnClosetIds.Distinct().ToArray();
        }
        if (0 < putOffClosetIds.Count)
        {
            putOffIds = putOffClosetIds.Distinct().ToArray();
        }
        if (0 < putOnClosetIds.Count || 0 < putOffClosetIds.Count)
        {
            return true;
        }
        return false;
    }
}

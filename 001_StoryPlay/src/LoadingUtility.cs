/*
 * Creates the loading screens from prefabs in Resources and attaches them under the scene object
 * named Camera. Each Show method finds the camera, returns null when it is missing, and passes a
 * create method a name, a panel depth and the origin. The create method loads and instantiates its
 * prefab, renames, parents, places and scales the instance, and sets its UIPanel depth. The plain
 * loading screen uses depth 1; the how-to, manual and diagnosis screens use 5.
 */
using UnityEngine;

public static class LoadingUtility
{
    /// <summary>
    /// This name serves both as the Resources prefab for the plain screen and as the name its
    /// instance is given, which FindLoadingInstance searches for.
    /// </summary>
    const string LOADING_INSTANCE_NAME = @"Loading";

    public static LoadingController ShowLoadingUI()
    {
        var camera = GameUtility.FindGameObject(@"Camera");
        if (!Utility.VERIFY(camera != null))
        {
            return null;
        }

        var loading = CreateLoadingInstance(LOADING_INSTANCE_NAME, 1, camera.transform, Vector3.zero);
        return loading.GetComponent<LoadingController>();
    }

    public static GameObject FindLoadingInstance()
    {
        // GameObject.Find looks only at active objects, so a hidden loading screen is not
        // returned.
        return GameObject.Find(LOADING_INSTANCE_NAME);
    }

    public static LoadingHowToController ShowLoadingHowToUI()
    {
        var camera = GameUtility.FindGameObject(@"Camera");
        if (!Utility.VERIFY(camera != null))
        {
            return null;
        }

        var loading = CreateLoadingHowToInstance("HowToLoading", 5, camera.transform, Vector3.zero);
        return loading.GetComponent<LoadingHowToController>();
    }

    public static LoadingManualController ShowLoadingManualUI()
    {
        var camera = GameUtility.FindGameObject(@"Camera");
        if (!Utility.VERIFY(camera != null))
        {
            return null;
        }

        var loading = CreateLoadingManualInstance("ManualLoading", 5, camera.transform, Vector3.zero);
        return loading.GetComponent<LoadingManualController>();
    }

    public static DiagnosisLoadingController ShowLoadingDiagnosisUI()
    {
        var camera = GameUtility.FindGameObject(@"Camera");
        if (!Utility.VERIFY(camera != null))
        {
            return null;
        }

        var loading = CreateLoadingDiagnosisInstance("DiagnosisLoading", 5, camera.transform, Vector3.zero);
        return loading.GetComponent<DiagnosisLoadingController>();
    }

    public static GameObject CreateLoadingInstance(string name, int panelDepth, Transform rootTrans, Vector3 vecPos)
    {
        // The cast throws if the loaded asset is not a GameObject; a missing asset gives null,
        // which the check below catches.
        GameObject loadPrefab = (GameObject)Resources.Load(LOADING_INSTANCE_NAME);
        if (!Utility.VERIFY(loadPrefab != null))
        {
            return null;
        }
        GameObject loadInst = GameUtility.GameInstantiate(loadPrefab);
        if (!Utility.VERIFY(loadInst != null))
        {
            return null;
        }
        // The instance is renamed so it can later be found by the given name.
        loadInst.name = name;

        if (rootTrans != null)
        {
            // Setting parent keeps the world transform, so the local position and scale are set
            // afterwards to place the instance relative to the parent at scale one.
            loadInst.transform.parent = rootTrans;
        }
        loadInst.transform.localPosition = vecPos;
        loadInst.transform.localScale = Vector3.one;

        // The prefab's root needs a UIPanel, whose depth orders this screen among the other
        // panels.
        UIPanel panel = loadInst.GetComponent<UIPanel>();
        panel.depth = panelDepth;

        return loadInst;
    }

    public static GameObject CreateLoadingHowToInstance(string name, int panelDepth, Transform rootTrans, Vector3 vecPos)
    {
        // Same steps as CreateLoadingInstance, but using the LoadingHowTo prefab.
        GameObject loadPrefab = (GameObject)Resources.Load("LoadingHowTo");
        if (!Utility.VERIFY(loadPrefab != null))
        {
            return null;
        }
        GameObject loadInst = GameUtility.GameInstantiate(loadPrefab);
        if (!Utility.VERIFY(loadInst != null))
        {
            return null;
        }
        loadInst.name = name;

        if (rootTrans != null)
        {
            loadInst.transform.parent = rootTrans;
        }
        loadInst.transform.localPosition = vecPos;
        loadInst.transform.localScale = Vector3.one;

        UIPanel panel = loadInst.GetComponent<UIPanel>();
        panel.depth = panelDepth;

        return loadInst;
    }

    public static GameObject CreateLoadingManualInstance(string name, int panelDepth, Transform rootTrans, Vector3 vecPos)
    {
        // Same steps as CreateLoadingInstance, but using the LoadingManual prefab.
        GameObject loadPrefab = (GameObject)Resources.Load("LoadingManual");
        if (!Utility.VERIFY(loadPrefab != null))
        {
            return null;
        }
        GameObject loadInst = GameUtility.GameInstantiate(loadPrefab);
        if (!Utility.VERIFY(loadInst != null))
        {
            return null;
        }
        loadInst.name = name;

        if (rootTrans != null)
        {
            loadInst.transform.parent = rootTrans;
        }
        loadInst.transform.localPosition = vecPos;
        loadInst.transform.localScale = Vector3.one;

        UIPanel panel = loadInst.GetComponent<UIPanel>();
        panel.depth = panelDepth;

        return loadInst;
    }

    public static GameObject CreateLoadingDiagnosisInstance(string name, int panelDepth, Transform rootTrans, Vector3 vecPos)
    {
        // Same steps as CreateLoadingInstance, but using the DiagnosisLoading prefab.
        GameObject loadPrefab = (GameObject)Resources.Load("DiagnosisLoading");
        if (!Utility.VERIFY(loadPrefab != null))
        {
            return null;
        }
        GameObject loadInst = GameUtility.GameInstantiate(loadPrefab);
        if (!Utility.VERIFY(loadInst != null))
        {
            return null;
        }
        loadInst.name = name;

        if (rootTrans != null)
        {
            loadInst.transform.parent = rootTrans;
        }
        loadInst.transform.localPosition = vecPos;
        loadInst.transform.localScale = Vector3.one;

        UIPanel panel = loadInst.GetComponent<UIPanel>();
        panel.depth = panelDepth;

        return loadInst;
    }
}

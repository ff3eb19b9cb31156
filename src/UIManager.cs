/*
 * Manages the UI under the scene's Canvas as a singleton: it creates panel, dialog and mask
 * layers, caches one instance of each panel type, and keeps a stack of shown panels. ShowPanel
 * pauses the top panel, loads or reuses the requested one, pushes it and calls Enter; HidePanel
 * pops and exits the top panel and resumes the one beneath. Panels are created from prefab paths
 * looked up per type and are initialised only on first load. Dialogs are instantiated into the
 * dialog layer with rising sort orders, and a short loading indicator can be toggled, disabling
 * the back key while it is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

/// <summary>
/// Canvasの中にあるUIの統一管理
/// </summary>
public class UIManager
{
    #region fields

    private static UIManager _instance;

    /// <summary>
    /// Panel階層
    /// </summary>
    public Transform layer_panel;

    /// <summary>
    /// Dialog階層
    /// </summary>
    public Transform layer_dialog;

    /// <summary>
    /// Mask階層
    /// </summary>
    public Transform layer_mask;

    private Stack<UIBase> panelStack = new Stack<UIBase>();

    /// <summary>
    /// Canvas
    /// </summary>
    private Transform canvas;

    private GameObject loadingShort;

    private Dictionary<UIPanelType, KeyValuePair<GameObject, UIBase>> panelDic = new Dictionary<UIPanelType, KeyValuePair<GameObject, UIBase>>();//把UI面板存到字典里面
    #endregion

    #region Method
    /// <summary>
    /// 一応 SingleTonにしてみた
    /// InitLayersを通して
    /// layer_panel,layer_dialog,layer_maskを作る
    /// </summary>
    public static UIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UIManager();
            }

            // Each access runs InitLayers, so a layer is recreated under Canvas whenever its
            // stored reference has been destroyed, since Unity's == null is then true.
            _instance.InitLayers(); // 初期化
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    /// <summary>
    /// Canvas
    /// </summary>
    private Transform Canvas
    {
        get
        {
            if (canvas == null)
            {
                // Looks the canvas up once by the object name Canvas and caches it; if no such
                // object exists, reading transform throws a null reference.
                canvas = GameObject.Find("Canvas").transform;
            }
            return canvas;
        }
    }

    /// <summary>
    /// 現在表示中のパネル
    /// </summary>
    public UIBase currentPanel
    {
        get
        {
            // Stack.ToArray lists items in pop order, so index 0 is the top panel and index 1 the
            // one under it.
            UIBase[] uiPanels = panelStack.ToArray();
            if (uiPanels.Length > 0)
            {
                return uiPanels[0];
            }
            return null;
        }
    }

    /// <summary>
    /// ひとつまえに表示していたパネル
    /// </summary>
    public UIBase previousPanel
    {
        get
        {
            UIBase[] uiPanels = panelStack.ToArray();
            if (uiPanels.Length > 1)
            {
                return uiPanels[1];
            }
            return null;
        }
    }

    /// <summary>
    /// 先頭のpanelのGameObject取得用
    /// カメラモードの時はペインを閉じず main2dをSetActive(false)して main3dを
    /// SetActive(true)にするため その挙動の制御に使う
    /// </summary>
    public GameObject CurrentPanelObject
    {
        get
        {
            if (panelStack.Count > 0)
            {
                return panelStack.Peek().gameObject;
            }
            return null;
        }
    }

    /// <summary>
    /// 各階層作成
    /// </summary>
    public void InitLayers()
    {
        // Layers are appended as Canvas children in this order, so dialogs draw over panels and
        // the mask draws over both.
        if (layer_panel == null)
        {
            layer_panel = AddLayer("layer_panel");
        }
        if (layer_dialog == null)
        {
            layer_dialog = AddLayer("layer_dialog");
        }
        if (layer_mask == null)
        {
            layer_mask = AddLayer("layer_mask");
        }
    }

    /// <summary>
    /// layerをDynamicに作る
    /// </summary>
    /// <param name="layerName"></param>
    /// <returns></returns>
    private RectTransform AddLayer(string layerName)
    {
        RectTransform layer = new GameObject(layerName).AddComponent<RectTransform>();

        //キャンパスをペアレントに設定
        layer.SetParent(Canvas);
        // SetParent keeps world position by default, so local position and scale are reset after
        // parenting; the size is a 1080 by 1920 portrait area.
        layer.transform.localPosition = Vector3.zero;
        layer.transform.localScale = Vector3.one;
        layer.sizeDelta = new Vector2(1080, 1920);
        return layer;
    }

    /// <summary>
    /// 各画面を生成して必要item処理、初期化を行う
    /// </summary>
    private UIBase LoadPanel(UIPanelType panelType, params object[] args)
    {
        if (panelDic == null)
        {
            panelDic = new Dictionary<UIPanelType, KeyValuePair<GameObject, UIBase>>();
        }

        GameObject uiObj = null;
        UIBase uiPanel = null;

        KeyValuePair<GameObject, UIBase> goBasePair;
        // Each panel type is instantiated once and cached; a later show of the same type reuses
        // the object and does not call Init again, so args reach OnInit only the first time.
        if (!panelDic.TryGetValue(panelType, out goBasePair))
        {
            string uipath = DataManager.uiPathManager.GetUIPathData(panelType).UIPath;
            var panelPrefab = ResourcesManager.Ins.GetUIPrefab(uipath);
            uiObj = GameObject.Instantiate(panelPrefab);

            // Passing false makes the instance keep its prefab-local layout under the new parent.
            uiObj.transform.SetParent(layer_panel, false);
            uiPanel = uiObj.GetComponent<UIBase>();

            if (uiPanel == null)
            {
            }
            panelDic.Add(panelType, new KeyValuePair<GameObject, UIBase>(uiObj, uiPanel));
            uiPanel.Init(uiObj, args);
        }
        else
        {
            uiObj = goBasePair.Key;
            uiPanel = goBasePair.Value;

        }
        if (uiObj != null && uiPanel != null)
        {
            uiObj.SetActive(true);
        }

        return uiPanel;
    }

    /// <summary>
    /// UIPanelを表示
    /// </summary>
    /// <param name="panelType"> PanelType</param>
    /// <param name="args">引数</param>
    public void ShowPanel(UIPanelType panelType, params object[] args)
    {
        // The manager itself only calls Pause on the covered panel.
        if (panelStack.Count > 0)//有打开了UI界面
        {
            UIBase topPanel = panelStack.Peek();
            topPanel.Pause();
        }

        UIBase uiPanel = LoadPanel(panelType, args);

        // Showing a type that is already on the stack pushes the same cached instance again.
        panelStack.Push(uiPanel);//面板压栈
        uiPanel.Enter(args);

        // Every show also unloads unused assets and forces a garbage collection.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }


    /// <summary>
    /// UIPanelを閉じる
    /// </summary>
    public void HidePanel()
    {
        // Stack.Pop throws InvalidOperationException when no panel is shown. The popped panel
        // stays cached, and its object is not deactivated here.
        UIBase topPanel = panelStack.Pop();
        topPanel.Exit();

        if (panelStack.Count > 0)
        {
            UIBase topPanel_ = panelStack.Peek();
            topPanel_.Resume();
        }
    }


    /// <summary>
    /// パネルを破壊する
    /// </summary>
    /// <param name="panelType">指定panelType</param>
    public void DestroyPanel(UIPanelType panelType)
    {
        KeyValuePair<GameObject, UIBase> goBasePair;
        if (panelDic.TryGetValue(panelType, out goBasePair))
        {

            // Only the cache entry and the object go; panelStack is left as it is.
            panelDic.Remove(panelType);
            GameObject.Destroy(goBasePair.Key);
        }
    }


    /// <summary>
    /// Panelの UIBaseを取得
    /// </summary>
    /// <param name="panelType">取得したいUIpanelのType</param>
    /// <returns></returns>
    public UIBase GetUIPanel(UIPanelType panelType)
    {
        KeyValuePair<GameObject, UIBase> goBasePair;
        if (!panelDic.TryGetValue(panelType, out goBasePair))
        {
            return null;
        }
        return goBasePair.Value;
    }

    /// <summary>
    /// Panelの指定されたUIBase継承クラスを取得する
    /// </summary>
    /// <typeparam name="T">継承クラスのクラス名</typeparam>
    /// <param name="panelType">取得したいUIpanelのType</param>
    /// <returns></returns>
    public T GetUIPanel<T>(UIPanelType panelType)
    {
        // If the type is not cached, GetUIPanel returns null and this call throws a
        // NullReferenceException.
        return GetUIPanel(panelType).GetComponent<T>();
    }

    /// <summary>
    /// Panelの GameObjectを取得
    /// </summary>
    /// <param name="panelType">取得したいUIpanelのType</param>
    /// <returns></returns>
    public GameObject GetPanelObject(UIPanelType panelType)
    {
        KeyValuePair<GameObject, UIBase> goBasePair;
        if (!panelDic.TryGetValue(panelType, out goBasePair))
        {
            return null;
        }
        return goBasePair.Key;
    }

    /// <summary>
    /// dialog 用
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_path"></param>
    /// <returns></returns>
    public T AddDialog<T>(string _path)
    {
        var dialogPrefab = ResourcesManager.Ins.GetUIPrefab(_path);
        return this.AddDialog<T>(dialogPrefab);
    }

    public T AddDialog<T>(GameObject dialog)
    {
        int dialogCount = UIManager.Instance.layer_dialog.childCount;
        GameObject gameObject = GameObject.Instantiate(dialog, layer_dialog);
        // Each new dialog sorts above those already present; for example, with two open it gets
        // 113. The prefab must carry a Canvas component.
        gameObject.GetComponent<Canvas>().sortingOrder = 111 + dialogCount; //リソースから作成
        return gameObject.GetComponent<T>();
    }

    /// <summary>
    /// 通信中などのデータ取得
    /// 計算中の時のローディング（自動往復スクロール的な）
    /// </summary>
    public void ShowLoadingShort()
    {
        // Uses the canvas field directly, which is filled once AddLayer has resolved Canvas; an
        // existing loader under Loading is reused instead of instantiating another.
        Transform shortLoadingObj = canvas.Find("Loading/UILoadingShort");
        if (shortLoadingObj == null)
        {
            loadingShort = GameObject.Instantiate(ResourcesManager.Ins.GetUIPrefab("Prefabs/Common/Loading/UILoadingShort"));
            loadingShort.name = "UILoadingShort";
            loadingShort.transform.SetParent(canvas.Find("Loading"), false);
        }
        else
        {
            loadingShort = shortLoadingObj.gameObject;
        }

        // The back key stays disabled until HideLoadingShort runs.
        BackKeyManager.Ins.DisableBackKey = true;
        loadingShort.SetActive(true);
    }

    /// <summary>
    /// 通信中などのデータ取得
    /// 計算中の時のローディング（自動往復スクロール的な）
    /// 非表示
    /// </summary>
    public void HideLoadingShort()
    {
        // Unity's bool conversion is false for a missing or destroyed object, so hiding before any
        // show only resets the back key flag.
        if (loadingShort)
            loadingShort.SetActive(false);
        if (BackKeyManager.Ins.DisableBackKey)
        {
            BackKeyManager.Ins.DisableBackKey = false;
        }
    }
    #endregion
}

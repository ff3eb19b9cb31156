/*
 * Maps UI panel types to resource paths read from the UIPath JSON text. Loading is lazy: the first
 * GetUIPathData call parses the whole array into a dictionary keyed by UIPanelType, and later
 * calls read only from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UIPathData
{
    //パネルタイプ
    public UIPanelType UIType
    {
        get;
        set;
    }
    //ルート
    public string UIPath
    {
        get;
        set;
    }

    public UIPathData()
    {
    }
}
public class UIPathManager
{
    private Dictionary<UIPanelType, UIPathData> dic;

    public UIPathManager()
    {
    }

    private void LoadUIPathData()
    {
        if (dic == null)
        {
            dic = new Dictionary<UIPanelType, UIPathData>();
        }

        string _path = "UIPath";
        TextAsset jsontext = SingleMonoBehaviour<ResourcesManager>.Ins.GetJsonText(_path);

        JsonData jsonMasterData = JsonMapper.ToObject(jsontext.text);
        int _count = jsonMasterData.Count;

        for (int i = 0; i < _count; i++)
        {
            UIPathData _UIPathData = new UIPathData();
           
            JsonData _uiPathText = jsonMasterData[i]["UIPath"];
            JsonData _uiTypeText = jsonMasterData[i]["UIType"];
            // Enum.Parse throws on a UIType name that is not a UIPanelType member, which stops the
            // load partway.
            UIPanelType _uiType = (UIPanelType)Enum.Parse(typeof(UIPanelType), _uiTypeText.ToString());
            string _path_data = _uiPathText.ToString();

            _UIPathData.UIType = _uiType;
            _UIPathData.UIPath = _path_data;
            // Dictionary.Add throws on a duplicate UIType, so each panel type may appear only once
            // in the JSON.
            dic.Add(_UIPathData.UIType, _UIPathData);
        }
    }
    public UIPathData GetUIPathData(UIPanelType type)
    {
        if (dic == null)
        {
            LoadUIPathData();
        }
        // Unknown types return null rather than throwing.
        return dic.ContainsKey(type) ? dic[type] : null;
    }
}

/*
 * Binds level data to objects that a CanvasPrinter creates from its node list, using each node's
 * metadata string as the lookup key. Start parses every distinct non-empty metadata string into a
 * Metadata entry before subscribing to the printer's create and destroy events. When a Level
 * object is created, its data context gets the level node that the chapter at chapterIndex lists
 * at the metadata's index, and on destruction that source is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gravity.DataBinding;
using static Test.NodeMetadata;
using Gravity;
using Gravity.IxvoVia;

public class CanvasPrinterController : BindableMonoBehaviour
{
    public CanvasPrinter canvasPrinter;

    public int levelNumber;

    public int puzzleNumber;

    public bool enableDebug;

    [Tooltip("start with 0")]
    public int chapterIndex;

    public Dictionary<string, Test.NodeMetadata.Metadata> MetadataDictionary;

    #region Singleton implementation
    // 定义一个静态变量来保存类的实例
    private static class Nested
    {
        internal static CanvasPrinterController instance;
    }

    private CanvasPrinterController()
    {
    }

    // 定义公共属性来提供全局访问点
    public static CanvasPrinterController Instance
    {
        get { return Nested.instance; }
    }
    #endregion

    private GameStateManager gsm;

    private void Awake()
    {
        // Instance is null until this Awake runs, and a later Awake on another copy replaces it.
        Nested.instance = this;
    }

    private void Start()
    {
        gsm = GameStateManager.Instance;
        LoadMetadata();
        canvasPrinter.ObjectCreated += canvasPrinter_ObjectCreated;
        canvasPrinter.ObjectDestroyed += canvasPrinter_ObjectDestroyed;
    }

    private void OnDestroy()
    {
        canvasPrinter.ObjectCreated -= canvasPrinter_ObjectCreated;
        canvasPrinter.ObjectDestroyed -= canvasPrinter_ObjectDestroyed;
    }

    /// <summary>
    /// Objects with no metadata, or metadata missing from MetadataDictionary, stay unbound and skip
    /// the debug log.
    /// </summary>
    private void canvasPrinter_ObjectCreated(CanvasPrinter.ObjectEventArgs args)
    {
        //如果节点需要绑定数据(非图片),在这里绑定
        string metadataString = args.node.metadata;
        if(string.IsNullOrEmpty(metadataString))
        {
            return;
        }
        Metadata meta;
        if(!MetadataDictionary.TryGetValue(metadataString, out meta))
        {
            return;
        }

        switch(meta.type)
        {
            case MetadataType.Level:
            {
                var levelData = meta.data as Test.NodeMetadata.LevelData;
                var dc = args.instance.GetComponent<IDataContext>();
                if(dc != null)
                {
                    // Maps the metadata index to a level ID through the chapter chosen by
                    // chapterIndex; e.g. with three level IDs, index 3 fails the check below and
                    // logs an error instead of binding.
                    var chapterData = gsm.PageNodeList[chapterIndex].NestLevelChapterData;
                    if(chapterData.levelIDs.Count <= levelData.index)
                    {
                        Debug.LogError("don't have node index: " + levelData.index);
                        break;
                    }
                    int levelID = chapterData.levelIDs[levelData.index];
                    dc.Source = gsm.LevelNodeDic[levelID];
                }
                break;
            }
            // BossLevel and Fx objects get no data binding.
            case MetadataType.BossLevel:
                break;
            case MetadataType.Fx:
                break;
        }

        if(enableDebug)
            Debug.LogFormat("OnGameObjectCreated. metadata={0}", metadataString);
    }

    private void canvasPrinter_ObjectDestroyed(CanvasPrinter.ObjectEventArgs args)
    {
        // Clearing the source detaches the level node from the object before it goes away.
        var dc = args.instance.GetComponent<IDataContext>();
        if(dc != null)
        {
            dc.Source = null;
        }
        if(enableDebug)
            Debug.LogFormat("OnGameObjectDestroyed.");
    }

    /// <summary>
    /// Keys are the raw metadata strings, so identical strings are parsed once and share one entry;
    /// empty strings are skipped.
    /// </summary>
    void LoadMetadata()
    {
        MetadataDictionary = new Dictionary<string, Metadata>();
        foreach(var n in canvasPrinter.data.nodeList)
        {
            if(string.IsNullOrEmpty(n.metadata))
                continue;
            if(MetadataDictionary.ContainsKey(n.metadata))
                continue;
            Metadata meta = Gravity.JsonExtension.FromJsonWithTypeName<Metadata>(n.metadata);
            MetadataDictionary.Add(n.metadata, meta);
        }
    }
}

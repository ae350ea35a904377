/*
 * Keeps static pools of hidden UILabel, UISprite and UIGif components and a registry of UIGroup
 * objects, all tied to one hidden container object. Each public static method first calls
 * CreateGroupContainer, which builds that object with a UIPanel if none exists. The ReplacePool
 * methods move non-null widgets under the container, deactivate them and queue them. TakeOut
 * dequeues one or returns null on an empty pool. Each frame, Update calls ReplacePool on every
 * registered group, and destroying the container clears all pools and the registry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 文字组件容器。
///           1. 存储“部分”隐藏的NGUI组件： UILabel、 UISprite、 UIGif等。
///           2. ”部分“是指处于不应该显示但正在摧毁的组件。
///           3.这些组件不能摧毁，应该缓存起来，因为还是TextGroup的成员，它可能还会被显示出来。
/// </summary>
public class GroupContainer : MonoBehaviour
{

    static GroupContainer instance = null;

    /// <summary>
    /// Label缓存池
    /// </summary>
    static Queue<UILabel> labelPools = new Queue<UILabel>();     //如果动态创建，效率低

    /// <summary>
    /// sprite缓存池
    /// </summary>
    static Queue<UISprite> spritePools = new Queue<UISprite>();     //如果动态创建，效率低

    /// <summary>
    /// gif缓存池
    /// </summary>
    static Queue<UIGif> gifPools = new Queue<UIGif>();     //如果动态创建，效率低


    /// <summary>
    /// 已经初始化好的TextGroup容器
    /// </summary>
    static BetterList<UIGroup> list = new BetterList<UIGroup>();
    static Dictionary<string, List<WidgetElement>> widgetElementPool = new Dictionary<string, List<WidgetElement>>();

    void Awake()
    {

        // A container placed in the scene by hand becomes the instance, so CreateGroupContainer
        // will not build another.
        instance = this;

    }


    public static UILabel TakeOutLabel()
    {
        CreateGroupContainer();

        if (labelPools.Count > 0)
        {
            // Pools are first in, first out; the widget comes back inactive and still parented to
            // the container.
            return labelPools.Dequeue();
        }
        return null;

    }

    public static UISprite TakeOutSprite()
    {
        CreateGroupContainer();

        if (spritePools.Count > 0)
        {
            return spritePools.Dequeue();
        }
        return null;

    }

     public static UIGif TakeOutGif()
    {
        CreateGroupContainer();

        if (gifPools.Count > 0)
        {
            return gifPools.Dequeue();
        }
        return null;

    }

    /// <summary>
    /// 加入容器
    /// </summary>
    /// <param name="_uigroup"></param>
    public static void AddToContainer(UIGroup _uigroup)
    {
        CreateGroupContainer();

        // The Contains check keeps each group registered once, so Update calls its ReplacePool
        // only once per frame.
        if (!list.Contains(_uigroup))
        {
            list.Add(_uigroup);
        }

    }

    /// <summary>
    /// Label替换缓存池
    /// </summary>
    /// <param name="_label"></param>
    public static void ReplacePoolLabel(BetterList<UILabel> _label)
    {
        CreateGroupContainer();

        for (int i = 0; i < _label.size; ++i)
        {
            if (_label[i] != null)
            {
                labelPools.Enqueue(_label[i]);
                // instance is set by the CreateGroupContainer call above, so reparenting has a
                // target even on first use.
                Utils.SetTransParent(_label[i].gameObject, instance.transform);
                _label[i].gameObject.SetActive(false);
            }
        }

    }

    public static void ReplacePoolSpreite(BetterList<UISprite> _sprite)
    {
        CreateGroupContainer();

        for (int i = 0; i < _sprite.size; ++i)
        {
            if (_sprite[i] != null)
            {
                spritePools.Enqueue(_sprite[i]);
                Utils.SetTransParent(_sprite[i].gameObject, instance.transform);
                _sprite[i].gameObject.SetActive(false);
            }
        }

    }

    public static void ReplacePoolGif(BetterList<UIGif> _gif)
    {
        CreateGroupContainer();

        for (int i = 0; i < _gif.size; ++i)
        {
            if (_gif[i] != null)
            {
                gifPools.Enqueue(_gif[i]);
                Utils.SetTransParent(_gif[i].gameObject, instance.transform);
                _gif[i].gameObject.SetActive(false);
            }
        }

    }

    static void CreateGroupContainer()
    {
        if (instance == null)
        {
            // The object is not marked DontDestroyOnLoad, so loading a scene destroys it and
            // OnDestroy empties the pools.
            GameObject newobj = new GameObject();
            newobj.hideFlags = HideFlags.HideInHierarchy;
            newobj.layer = LayerMask.NameToLayer("NGUI");
            instance = newobj.AddComponent<GroupContainer>();
            newobj.AddComponent<UIPanel>();
            newobj.transform.position = new Vector3(50000.0f, -50000.0f, 50000.0f);
        }

    }

    void OnDestroy()
    {
        // The pools are static and outlive the container, while the pooled widgets are its
        // children and die with it, so every pool is emptied here.
        widgetElementPool.Clear();
        labelPools.Clear();
        spritePools.Clear();
        gifPools.Clear();
        list.Clear();

        // Clearing instance lets the next static call build a fresh container.
        instance = null;

    }



    void Update()
    {
        for (int i = 0; i < list.size; ++i)
        {
            // Groups leave this list only when OnDestroy clears it.
            list[i].ReplacePool();
        }

    }
}

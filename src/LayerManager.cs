/*
 * Keeps static layer names, hand-written layer indices and their single-bit masks in one place.
 */
using UnityEngine;

public class LayerManager
{
    public static string systemUILayerName = "UI";
    public static string uiLayerName = "NGUI";
    public static string uiEffectLayerName = "UIEffect";
    public static string backgroundLayerName = "Background";
    public static string obstacleLayerName = "Obstacle";
    public static string skillLayerName = "Skill";
    public static string roadCtrlLayerName = "Player";
    public static string previewLayerName = "Preview";
    public static string preview1LayerName = "Preview1";
    public static string preview2LayerName = "Preview2";
    public static string wallLayerName = "Wall";

    /// <summary>
    /// The indices are fixed numbers rather than LayerMask.NameToLayer lookups, so they must agree
    /// with the project's layer list for the names above.
    /// </summary>
    public static int systemUILayer = 5;
    public static int uiLayer = 8;
    public static int uiEffectLayer = 9;
    public static int backgroundLayer = 10;
    public static int obstacleLayer = 11;
    public static int playerLayer = 12;
    public static int skillLayer = 13;
    public static int previewLayer = 14;
    public static int preview1Layer = 15;
    public static int preview2Layer = 16;
    public static int wallLayer = 17;

    /// <summary>
    /// Each mask sets only its layer's bit: uiLayer 8 gives 1 &lt;&lt; 8 = 256. Masks are computed
    /// once during static initialisation, so changing an index field later leaves its mask as it
    /// was.
    /// </summary>
    public static int systemUILayerMask = (1 << systemUILayer);
    public static int uiLayerMask = (1 << uiLayer);
    public static int uiEffectLayerMask = (1 << uiEffectLayer);
    public static int backgroundLayerMask = (1 << backgroundLayer);
    public static int obstacleLayerMask = (1 << obstacleLayer);
    public static int playerLayerMask = (1 << playerLayer);
    public static int skillLayerMask = (1 << skillLayer);
    public static int previewLayerMask = (1 << previewLayer);
    public static int preview1LayerMask = (1 << preview1Layer);
    public static int preview2LayerMask = (1 << preview2Layer);
    public static int wallLayerMask = (1 << wallLayer);
}

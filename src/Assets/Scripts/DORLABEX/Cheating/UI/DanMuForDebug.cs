/*
 * Shows debug messages as full-width banners, one at a time, on an overlay canvas owned by a
 * self-created object that persists across scenes. Fire queues a message. Update takes the next
 * one when no banner is showing, builds its view, and destroys it once its duration has passed.
 * Later messages wait in order.
 */
using System.Collections.Generic;
using DORLABEX.Util;
using DORLABEX.UnityExtensions;
using UnityEngine;
using UnityEngine.UI;


namespace DORLABEX.Cheating
{
public class DanMuForDebug : MonoBehaviour
{
    public static int toastPosition = 0;
    
    class DanMuItem
    {
        public string text;
        public float duration;
        public float tick;
        public bool state;
        public GameObject go;
    }
    
    private static DanMuForDebug _instance = null;
    private static DanMuForDebug Instance
    {
        get
        {
            // The first Fire creates the host object, marked DontDestroyOnLoad so queued messages
            // survive scene loads.
            if (null == _instance)
            {
                var go = new GameObject("<<ToastSimulator>>");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DanMuForDebug>();
            }

            return _instance;
        }
    }

    public static void Fire(string text, float duration)
    {
        var toast = Instance;
        if (null != toast)
            toast.CreateDanMuItem(text, duration);
    }

    private void CreateDanMuItem(string text, float duration)
    {
        if(null == _toastQueue)
            _toastQueue = new Queue<DanMuItem>();

        var item = new DanMuItem();
        item.text = text;
        item.duration = duration;
        _toastQueue.Enqueue(item);

        // Reactivation matters because Update only runs on an active GameObject, and Update is
        // what drains the queue.
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    void Start()
    {
        var canvasGo = new GameObject("[Canvas-ToastSimulator]", typeof(Canvas));
        canvasGo.transform.SetParent(transform, false);
        var canvas = canvasGo.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // Sorting order short.MaxValue (32767) draws the banners above overlay canvases with lower
        // orders.
        canvas.sortingOrder = short.MaxValue;
        var canvasScaler = canvasGo.AddComponent<CanvasScaler>();
        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        // The scaler weighs width and height equally against a 1080x1920 portrait reference, so
        // the 280-unit banner height scales with the screen.
        canvasScaler.referenceResolution = new Vector2(1080, 1920);
        canvasScaler.matchWidthOrHeight = 0.5f;
        _toastCanvas = canvasGo.GetComponent<Canvas>();
    }

    void Update()
    {
        if (null == _currToast && null != _toastQueue && _toastQueue.Count > 0)
        {
            _currToast = _toastQueue.Dequeue();
            InitToast(_currToast);
        }

        if (null != _currToast)
        {
            // Unscaled time keeps banners expiring while Time.timeScale is 0, e.g. during a pause.
            var deltaTime = Time.unscaledDeltaTime;
            _currToast.tick += deltaTime;
            // A 2-second message is removed on the first frame whose accumulated tick reaches 2,
            // and the next queued message starts on the following Update.
            if (_currToast.tick >= _currToast.duration)
            {
                GameObject.Destroy(_currToast.go);
                _currToast = null;
            }
        }
    }
    
    private void InitToast(DanMuItem toast)
    {
        toast.tick = 0f;
        // A zero or negative duration would expire at once, so it becomes one second.
        if (toast.duration <= 0f)
            toast.duration = 1f;

        var goInstance = new GameObject("ToastView");
        var rect = goInstance.AddComponent<RectTransform>();
        rect.SetAnchor(UnityEngineExtensions.AnchorPresets.HorStretchMiddle);
        goInstance.transform.SetParent(_toastCanvas.transform);
        var image = goInstance.AddComponent<Image>();
        // The banner is blue at alpha 0.7 and 280 units tall, centred vertically on the canvas.
        image.color = new Color(0, 0, 1, 0.7f);
        rect.sizeDelta = new Vector2(0, 280);
        rect.anchoredPosition = Vector2.zero;
        // The text is stretched to fill its banner, does not wrap horizontally, and is truncated
        // vertically.
        var text = DefaultControls.CreateText(default).GetComponent<Text>();
        text.text = toast.text;
        text.color = Color.white;
        text.alignment = TextAnchor.MiddleCenter;
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Truncate;
        var rectTransform = text.transform as RectTransform;
        rectTransform.localScale = Vector3.one;
        rectTransform.localRotation = Quaternion.identity;
        text.fontSize = 38;
        rectTransform.SetParent(rect, false);
        rectTransform.SetAnchor(UnityEngineExtensions.AnchorPresets.StretchAll);
        rectTransform.sizeDelta = Vector2.zero;
        rectTransform.anchoredPosition = Vector2.zero;
        toast.go = goInstance;
    }
    
    
    private Queue<DanMuItem> _toastQueue = null;
    private DanMuItem _currToast = null;
    private Canvas _toastCanvas = null;
}

}

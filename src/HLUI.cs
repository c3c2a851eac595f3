/*
 * Base behaviour for a panel opened by HLUIController: Init stores the sender as a GameObject, and
 * Close either closes at once or waits CloseTime seconds, after which Update closes it for good.
 */
using System;
using UnityEngine;

public class HLUI : MonoBehaviour
{
    [HideInInspector]
    public HLUIController.HLUIType Type;

    public float CloseTime;
    private float startCloseTime;
    private bool NeedClose;
    protected GameObject sender;

	// Use this for initialization
	void Awake ()
	{
		
	}

    void Start()
    {
    }

    public virtual void Init(object sender, object data)
    {
        this.sender = (GameObject)sender;
    }

    public virtual void Close(bool ImmediateClose = false)
    {
        if (ImmediateClose)
        {
            // Tells HLUIController this panel type is closed before destroying the object.
            HLSingleton<HLUIController>.Instance.CloseUI(Type);
            Destroy(gameObject);
            return;
        }
        NeedClose = true;
        startCloseTime = Time.time;
    }

    void Update()
    {
        if (NeedClose && (Time.time - startCloseTime > CloseTime))
        {
            Close(true);
        }
    }
}

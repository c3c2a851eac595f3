/*
 * Sets up one choice button on an event panel and acts on its click. Non-negative IDs show the
 * description of choice data from HLGameChoiceController; -1 makes a close button and -2 a restart
 * button. A click restarts, closes the sending panel, opens a guess panel, or passes the first
 * next event ID to the sender's HLUIEventPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class HLUIChoiceButton : MonoBehaviour
{
    public bool IsCloseButton;
    private GameObject Sender;


    private int ChoiceID;

    private HLGameChoiceController.HLGameChoiceData Data;

    public void Init(int choiceID, GameObject sender)
    {

        gameObject.SetActive(true);
        ChoiceID = choiceID;
        if (ChoiceID >= 0)
        {
            Data = HLSingleton<HLGameChoiceController>.Instance.GetChoiceDataByID(choiceID);

            GetComponentInChildren<Text>().text = Data.ButtonDescription;
        }

        if (ChoiceID == -1)
        {
            GetComponentInChildren<Text>().text = "关闭";
        }

        if (ChoiceID == -2)
        {
            GetComponentInChildren<Text>().text = "重新革命";
        }

        Sender = sender;
    }

    // Use this for initialization
    void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnButtonClick()
    {
        if (ChoiceID == -2)
        {
            //Restart
            HLSingleton<HLGameController>.Instance.ToFinishScene();
            return;
        }

        // For -1 the test short-circuits, so Data, never loaded for negative IDs, is not read;
        // closing goes through the sender's delayed Close after 0.2 seconds.
        if (ChoiceID == -1 || Data.NextEventID == null)
        {
            Sender.GetComponent<HLUI>().CloseTime = 0.2f;
            Sender.GetComponent<HLUI>().Close(false);
        }
        else if (Data.NeedGuess)
        {
            HLSingleton<HLUIController>.Instance.OpenUI(HLUIController.HLUIType.Guess, Sender, Data);
        }
        else
        {
            Sender.GetComponent<HLUIEventPanel>().Callback(HLUIEventPanel.HLUIEventPanelCallbackType.Button, Data.NextEventID[0], null);
        }
    }
}

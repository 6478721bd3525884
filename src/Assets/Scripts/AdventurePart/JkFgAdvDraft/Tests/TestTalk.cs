/*
 * Parses a select/root command string into modal window data and runs the modal coroutine with its
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestTalk : MonoBehaviour {

    [SerializeField]
    MUADUIModalWindow _modal;

    // Use this for initialization
    void Start () {
        MUADCommand.ModalWindowData data = new MUADCommand.ModalWindowData();

        // Splitting on commas yields select:hoge|hige and root:01|02.
        string split = "select:hoge|hige,root:01|02";
        List<string> b = new List<string>(split.Split(','));
        data = MUADCommand.ModalWindowData.CreateModalWindowData(b);

        StartCoroutine(_modal.coWorkModalWindow(data.selectList, data.rootList));
    }
}

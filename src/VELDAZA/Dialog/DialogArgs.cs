/*
 * Carries a dialog's scenario data, sending object, and OK/cancel callbacks.
 */
using System;
using UnityEngine;

namespace VELDAZA.Dialog
{
    public class DialogArgs
    {
        public ScenarioData scenarioData;
        public GameObject Sender;
        public Action OKCallback;
        public Action CancelCallback;
    }
}

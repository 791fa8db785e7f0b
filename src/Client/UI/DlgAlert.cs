/*
 * Declares the alert dialog, which is backed by DlgAlertBehaviour and named "DlgAlert" through
 * fileName. IsPersist returns true. Its Init, Reset and RegisterEvent hooks do nothing.
 */
using Common;
using UILib;
using Client.UI.UICommon;

namespace Client.UI
{
    public class DlgAlert : DlgBase<DlgAlert, DlgAlertBehaviour>
    {
        public override bool IsPersist
        {
            get
            {
                return true;
            }
        }

        public override string fileName
        {
            get
            {
                return "DlgAlert";
            }
        }

        public override void Init()
        {
            
        }

        public override void Reset()
        {
            
        }

        public override void RegisterEvent()
        {
        }
    }
}

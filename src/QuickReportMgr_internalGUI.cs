/*
 * Forwards each OnGUI call to the QuickReportMgr on the same GameObject, which draws the
 * bug-report dialog.
 */
using UnityEngine;

public class QuickReportMgr_internalGUI : MonoBehaviour {

    QuickReportMgr _qrm;
    QuickReportMgr QRM
    {
        get
        {
            if (!_qrm)
            {
                _qrm = GetComponent<QuickReportMgr>();
            }
            // A manager is added if none is found, so OnGUI has one to call.
            if (!_qrm)
            {
                _qrm = gameObject.AddComponent<QuickReportMgr>();
            }
            return _qrm;
        }
    }
    
    void OnGUI()
    {
        if (QRM)
            QRM.DrawGraphics();
    }
}

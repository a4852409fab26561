/*
 * Receives the Tencent SMTT SDK's download and install callbacks through ITbsListener and ignores
 * each one.
 */
using System;
using Com.Tencent.Smtt.Sdk;

namespace TELTAVIK
{
    public class TbsListener : Java.Lang.Object, ITbsListener
    {
        public void OnDownloadFinish(int p0)
        {
        }

        public void OnDownloadProgress(int p0)
        {
        }

        public void OnInstallFinish(int p0)
        {
        }
    }
}

/*
 * Serializable advanced printer options: media as both number and string, pass count, dry time and
 * quality.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public struct AdvancedParamForHP3
    {
        public int MediaType;       //114介质类型
        public string MediaString;  //105介质类型

        public int PrintPass;
        public int Drytime;
        public int Quality;

    }
}

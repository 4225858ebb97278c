/*
 * Two input wrappers fill an execution item's step parameters before the item runs.
 * WrapVerifyGenParam builds a RIP dictionary from the item's JDF with device, host and screen
 * sections plus extra filled entries. It also stores the screen info, a HashStore with the
 * checksum clear and regen flags, and the colorant names. WrapDotVerifyParam instead adds an empty
 * RipDict, an empty screen list, a dot-verify HashStore and an empty InfoStore map. Both wrappers
 * ignore inputs that are not IExecItem, and both always return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.Screen.JDF;
using Beldevo.Brabetra.JTP.Screen.Workflow;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Brabetra.JTP.Screen;
using System.Xml;
using System.Collections;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    public class WrapVerifyGenParam : WrapInputV
    {
        public override int Ordinal
        {
            get
            {
                return -10;
            }
        }
        
        public override bool Wrap(object input, IEnqueue call)
        {
            IExecItem item = input as IExecItem;
            if (item == null)
            {
                return false;
            }
            // This cast throws if the item's origin is not an OperItem.
            OperItem op = (OperItem)item.Origin;
            XmlDocument doc = op.Jdf;
            Hashtable device = new Hashtable();
            device[RipDictKey.Device] = TicketJDF.DeviceDict(doc);

            Hashtable host = TicketJDF.GetRipDict(doc);
            device[RipDictKey.Host] = host;

            Hashtable screen = TicketJDF.GetScreenDict(doc);
            device[RipDictKey.Screen] = screen;

 
            TicketJDF.FillBeldevoDict(doc, device);

            #region StepParam
            Hashtable param2 = (Hashtable)item.StepParam();
            // Hashtable.Add throws if the key is already present, so this wrapper expects no
            // RipDict entry from an earlier wrapper.
            param2.Add(typeof(RipDict), device);

            param2.Add(typeof(ScreenInfo), TicketJDF.AllScreenInfo(doc));
            #endregion
            var resourceNode =doc.DocumentElement.SelectSingleNode(".//ChecksumParams") as XmlElement;
            //2017-7-5 添加参数FZ_ClearChecksum
            Boolean bIsClear = TicketJDF.PropBool(resourceNode, "FZ_ClearChecksum");
            // Regen is read only when clear is off, so a true FZ_ClearChecksum always leaves
            // IsRegen false.
            Boolean bIsRegen = false;
            if (!bIsClear)
            {
                //2017-07-19 添加参数FZ_RegenChecksum
                bIsRegen = TicketJDF.PropBool(resourceNode, "FZ_RegenChecksum");
            }
            item.StepParam()[typeof(HashStore)] = new HashStore() { IsClear = bIsClear, IsRegen = bIsRegen };

            // Colorant names come from the item's RIP parameters: each colorant entry is cast to
            // RipDictKey and turned into its string.
            var rd = item.RipParam().DeviceDict();
            IEnumerable<String> Colors = ((System.Collections.IEnumerable)(rd[RipDictKey.Colorant]))
                .Cast<RipDictKey>().Select((e) => e.ToString());
            ColorantNames colorants;
            colorants.Names = Colors.ToArray();
            item.StepParam().Add(typeof(ColorantNames), colorants);
            return false;
        }
    }
    public class WrapDotVerifyParam : WrapInputV
    {
        public override int Ordinal
        {
            get
            {
                return -10;
            }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IExecItem item = input as IExecItem;
            if (item == null)
            {
                return false;
            }
            OperItem op = (OperItem)item.Origin;
            XmlDocument doc = op.Jdf;
            item.StepParam().Add(typeof(RipDict), new RipDict());
            item.StepParam().Add(typeof(ScreenInfo), new List<ScreenInfo>());
            // Dot verify never clears checksums and always regenerates them.
            item.StepParam()[typeof(HashStore)] = new HashStore() { IsDotVerify = true, IsClear = false, IsRegen = true};
            item.StepParam()[typeof(Dictionary<String, Brabetra.JTP.DotVerify.InfoStore>)] = new Dictionary<string,Brabetra.JTP.DotVerify.InfoStore>(); 
            return false;
        }
    }
}

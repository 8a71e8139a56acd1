/*
 * Reads the IED's order code and writes the IED and ConPack versions it maps to back onto the IED.
 * The constructor does all the work: it finds the IED ancestor, looks up the version pair and sets
 * IEDVersion and ConPackRevision, reporting the result as a tool message.
 */
using System;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.Utility.Exceptions;
using Logging = DRAVEVIO.PCM.Utility.Logging;
using ConPackUtilities = DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities;

namespace DRAVEVIO.FI.Tiger.UpdateTool
{
    /// <summary>
    /// Brings an IED up to the installed ConPack: its IEDVersion and ConPackRevision come from its
    /// order code.
    /// </summary>
    public class UpdateTool
    {
        public UpdateTool(IPCMNavigatorStructureObject nso)
        {
            IPCMNavigatorStructureObject ied = ConPackUtilities.ConPackUtilities.GetParentNso(nso, DataStructureObjectType.IED);
            // A missing, empty or unknown order code gives null here.
            ConPackUtilities.OrderCodeVersionInfo info = ConPackUtilities.ConPackUtilities.GetOrderCodeVersionInfo(ied);
            if (info == null)
            {
                // An unknown order code only warns, and the IED's properties stay as they were.
                new PCMToolMessage("Update failed: the order code of " + ied.Caption + " is not known.", Logging.Category.Warning, "", ied.Caption);
                return;
            }
            foreach (string property in new[] { "IEDVersion", "ConPackRevision" })
            {
                // Both properties are declared as strings before they are set, so an IED without
                // them can still be updated.
                if (ied.Dso.HasProperty(property) == false)
                    ied.Dso.CreatePropertySpec(new PropertySpec(property, typeof(String)));
            }
            ied.Dso.SetPropertyValue("IEDVersion", info.IED_Version);
            ied.Dso.SetPropertyValue("ConPackRevision", info.ConPack_Version);
            new PCMToolMessage("Updated to IED version " + info.IED_Version + ", ConPack revision " + info.ConPack_Version + ".", Logging.Category.Info, "", ied.Caption);
        }
    }
}

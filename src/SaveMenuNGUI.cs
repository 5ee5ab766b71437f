/*
 * Save-slot menu. Initialize labels each slot with its stored name or a numbered empty text.
 * SaveToSlot1 to 3 write slots 100 to 102 when CampaignIndex is 2, otherwise slots 2 to 4 followed
 * by a server-slot write. TrySaveToSlot confirms before overwriting an existing save. SaveToSlot
 * writes the file and, for non-server slots, shows a success dialog and closes the menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveMenuNGUI : BaseInterface
{
    #region fields

    [SerializeField]
    private List<UILabel> _saveLabels;

    #endregion

    #region methods

    public void Initialize()
    {
        if (MenuLoader.CampaignIndex == 2)
        {
            // Label i-2 shows save slot i+98 with display number i-1; e.g. i = 2 is label 0, slot
            // 100, shown as 1, the slot SaveToSlot1 writes here.
            for (int i = 2; i < Constants.SaveSlotCount+2; i++)
            {
                if (PersistXMLSerializer.Exists<SaveData>(i + 98))
                {
                    _saveLabels[i - 2].text = GameCore.GetSlotName(i + 98);
                }
                else
                {
                    _saveLabels[i - 2].text = string.Format(GlobalSettings.Localization.LocalizeString("save-empty"), (i - 1).ToString());
                }
            }
        }
        else
        {
            // Here the slot equals i, so label 0 shows slot 2, the slot SaveToSlot1 writes in this
            // mode.
            for (int i = 2; i < Constants.SaveSlotCount+2; i++)
            {
                if (PersistXMLSerializer.Exists<SaveData>(i))
                {
                    _saveLabels[i - 2].text = GameCore.GetSlotName(i);
                }
                else
                {
                    _saveLabels[i - 2].text = string.Format(GlobalSettings.Localization.LocalizeString("save-empty"),(i-1).ToString());
                }
            }
        }
    }

    #region UI events

    /// <summary>
    /// Writes the server slot without confirmation and counts the save; savecount returns to 0 on
    /// reaching 9, so it cycles from 0 to 8.
    /// </summary>
    public void SaveToServerSlot()
    {
        TrySaveToSlot(Constants.ServerSlot);
        AccountsManager.savecount++;
        if (AccountsManager.savecount == 9)
        {
            AccountsManager.savecount = 0;
        }
    }

    public void SaveToSlot1()
    {
        if (MenuLoader.CampaignIndex == 2)
        {
            TrySaveToSlot(100);
        }
        else
        {
            TrySaveToSlot(2);
            // The server copy is written at once, even while an overwrite confirmation for slot 2
            // may still be open.
            SaveToServerSlot();
        }
    }
    public void SaveToSlot2()
    {
        if (MenuLoader.CampaignIndex == 2)
        {
            TrySaveToSlot(101);
        }
        else
        {
            TrySaveToSlot(3);
           
            SaveToServerSlot();
        }
    }
    public void SaveToSlot3()
    {
        if (MenuLoader.CampaignIndex == 2)
        {
            TrySaveToSlot(102);
        }
        else
        {
            TrySaveToSlot(4);
            SaveToServerSlot();
        }
    }
    /// <summary>
    /// The server slot is written without a check. Any other slot that already holds a save asks for
    /// confirmation first.
    /// </summary>
    public void TrySaveToSlot(int slot)
    {
        if (slot == Constants.ServerSlot)
        {
            SaveToSlot(slot);
        }
        else if (GameCore.CheckSaveExistance(slot) == false)
        {
            SaveToSlot(slot);
        }
        else
        {
            DialogWindowNGUI dialog = MapCore.InterfaceManager.ShowInterface<DialogWindowNGUI>();
            if (dialog != null)
            {
                string confurmString = GlobalSettings.Localization.LocalizeString("ui-yes");
                dialog.Initialize
                       (string.Empty,
                        GlobalSettings.Localization.LocalizeString("save-rewrite-warning"),
                       GlobalSettings.Localization.LocalizeString("ui-no"), confurmString);
                // Only a button whose text matches the localized 'yes' string, ignoring case,
                // saves; any other answer leaves the slot untouched.
                dialog.OnButtonClick += (confurmation) =>
                {
                    if (confurmation.Equals(confurmString,StringComparison.InvariantCultureIgnoreCase))
                    {
                        SaveToSlot(slot);
                    }
                };
            }
        }
    }
    public void SaveToSlot(int slot)
    {
        GameCore.SaveToFile(slot);
        // Server-slot writes show no dialog and keep the menu open.
        if (slot != Constants.ServerSlot)
        {
            MapCore.InterfaceManager.ShowInterface("SaveSuccessfullDialog");
            OnButtonBackPush();
        }
    }
    #endregion
    #endregion
}

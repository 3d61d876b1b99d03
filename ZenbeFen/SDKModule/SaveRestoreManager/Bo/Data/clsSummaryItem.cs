/*
 * Read-only record of one summary line: the item type plus headline and entry text, all fixed by
 * the constructor; clsDataset keeps at most one per type.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.Data
{
  [ComVisible(false)]
	public class clsSummaryItem
	{
    
    public enumSummaryItemType SummaryItemType
    { get { return m_SummaryItemType; }}

    
    public string Headline
    { get { return m_Headline; } }

    
    public string Entry
    { get { return m_Entry; } }


    public clsSummaryItem(enumSummaryItemType summaryitemtype, string headline, string entry)
    {
      m_SummaryItemType = summaryitemtype;
      m_Headline = headline;
      m_Entry = entry;
    }


    string                  m_Headline          = "";
    string                  m_Entry             = "";
    enumSummaryItemType     m_SummaryItemType   = enumSummaryItemType.Nothing;
  }
}

/*
 * Creates the document's Excel link on first access, ties it to this document and reuses it
 * afterwards.
 */
namespace JalvoRia.VBReport
{
	public partial class Document
	{
		private ReportAutomation automation;

		/// <summary>Excel 連動（null になりません）</summary>
		public ReportAutomation Automation
		{
			get { return automation ?? (automation = new ReportAutomation { Document = this }); }
		}
	}
}

namespace TextControl.TPREdit
{
	/// <summary>
	/// Steps the form hands to DataModel.Process, as combinations of the DataModel flags
	/// (LOAD = 1, OVERALL_VIEW = 2, PREVIEW = 4, FILEEXPORT = 16, CLOSE = 32, SAVE = 64,
	/// PREVIEW_PARTIAL = 4096). Callers cast to int and combine with |.
	/// </summary>
	public enum ProcessMode
	{
		/// <summary>
		/// Load the report (LOAD); the GUI update then rebuilds the tabs.
		/// </summary>
		ProcessDataModelExec = 1,
		/// <summary>
		/// Build the overall document (OVERALL_VIEW).
		/// </summary>
		OverallView = 2,
		/// <summary>
		/// Build the preview after loading (PREVIEW).
		/// </summary>
		OpenPreview = 4,
		/// <summary>
		/// Build the preview from the data (PREVIEW).
		/// </summary>
		CreatePreview = 4,
		/// <summary>
		/// Build the preview anew from the data; a cancelled run keeps the pages made so far
		/// (PREVIEW | PREVIEW_PARTIAL).
		/// </summary>
		CreateNewPrintData = 4 | 4096,
		/// <summary>
		/// Export the preview to ExportPath as ExportType (FILEEXPORT).
		/// </summary>
		ExportPreview = 16,
		/// <summary>
		/// Save the report files (SAVE); the tabs are kept.
		/// </summary>
		SaveAllRTX = 64,
		/// <summary>
		/// Save and close the editor afterwards (SAVE | CLOSE).
		/// </summary>
		SaveAndQuit = 64 | 32
	}

	/// <summary>
	/// The same DataModel flags as plain ints, for callers that keep them in int variables.
	/// </summary>
	public static class ProcessActions
	{
		/// <summary>
		/// Load the report (LOAD).
		/// </summary>
		public const int ReportDocument = 1;
		/// <summary>
		/// Build the overall document (OVERALL_VIEW).
		/// </summary>
		public const int CreateOverallViewData = 2;
		/// <summary>
		/// Build the preview (PREVIEW).
		/// </summary>
		public const int CreatePreviewData = 4;
	}
}

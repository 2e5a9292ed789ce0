namespace TextControl.TPREdit
{
	/// <summary>
	/// Steps the form hands to DataModel.Process, as combinations of the DataModel flags.
	/// Callers cast to int and combine with |.
	/// </summary>
	public enum ProcessMode
	{
		/// <summary>
		/// Load the report (LOAD); the GUI update then rebuilds the tabs.
		/// </summary>
		ProcessDataModelExec = DataModel.LOAD,
		/// <summary>
		/// Build the overall document (OVERALL_VIEW).
		/// </summary>
		OverallView = DataModel.OVERALL_VIEW,
		/// <summary>
		/// Build the preview after loading (PREVIEW).
		/// </summary>
		OpenPreview = DataModel.PREVIEW,
		/// <summary>
		/// Build the preview from the data (PREVIEW).
		/// </summary>
		CreatePreview = DataModel.PREVIEW,
		/// <summary>
		/// Build the preview anew from the data; a cancelled run keeps the pages made so far
		/// (PREVIEW | PREVIEW_PARTIAL).
		/// </summary>
		CreateNewPrintData = DataModel.PREVIEW | DataModel.PREVIEW_PARTIAL,
		/// <summary>
		/// Export the preview to ExportPath as ExportType (FILEEXPORT).
		/// </summary>
		ExportPreview = DataModel.FILEEXPORT,
		/// <summary>
		/// Save the report files (SAVE); the tabs are kept.
		/// </summary>
		SaveAllRTX = DataModel.SAVE,
		/// <summary>
		/// Save and close the editor afterwards (SAVE | CLOSE).
		/// </summary>
		SaveAndQuit = DataModel.SAVE | DataModel.CLOSE
	}

	/// <summary>
	/// The same DataModel flags as plain ints, for callers that keep them in int variables.
	/// </summary>
	public static class ProcessActions
	{
		/// <summary>
		/// Load the report (LOAD).
		/// </summary>
		public const int ReportDocument = DataModel.LOAD;
		/// <summary>
		/// Build the overall document (OVERALL_VIEW).
		/// </summary>
		public const int CreateOverallViewData = DataModel.OVERALL_VIEW;
		/// <summary>
		/// Build the preview (PREVIEW).
		/// </summary>
		public const int CreatePreviewData = DataModel.PREVIEW;
	}
}

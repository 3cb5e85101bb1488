/*
 * Two static classes wrap ASP.NET global resource lookups for two resource sets, one keyed
 * "NBFileManager" and one keyed "NewMailDlg", and both follow the same shape. Each has a Get(name)
 * that returns the looked-up string or a bracketed placeholder naming the set and key. Each has a
 * Get(name, default) that, when no string is found and a non-empty default is supplied, passes the
 * default to NBResourceRepository.Current.SetResource and returns it. The many typed properties
 * each hard-code one key and return the raw lookup result as object, null included, without the
 * placeholder or default handling. Nothing is cached, so every call or property read performs a
 * fresh lookup.
 */
namespace Resources
{
	using System.Web;
	using System.Web.Configuration;
	using Rentara.Repository;

	/// <summary>
	/// Static-only accessor for the "NBFileManager" global resource set; it holds no fields, so all
	/// state lives in the resource provider and, for Get with a default, in whatever
	/// NBResourceRepository.Current keeps. The class key string "NBFileManager" is repeated in
	/// every member, and each copy must match the name of the resource set for the lookups to find
	/// anything.
	/// </summary>
	public sealed class NBFileManager
	{
		#region Application value getters
		
		/// <summary>
		/// Lookup that never returns null: a found string is returned as is, and anything else,
		/// whether a missing key or a non-string value, becomes a visible placeholder. Unlike the
		/// other overload, it has no side effects.
		/// </summary>
		public static string Get(string resourceName)
		{
			// The type pattern only binds ret when the lookup result is a non-null string, so a
			// missing entry and an entry holding another type, such as an image, both fall through
			// to the placeholder.
			if (HttpContext.GetGlobalResourceObject("NBFileManager", resourceName) is string ret)
				return ret;

			// Placeholder built from the set and key, e.g. Get("UploadText") with no such entry
			// returns "[NBFileManager.UploadText]", which makes missing translations visible on
			// screen instead of leaving blank text.
			return string.Format("[NBFileManager.{0}]", resourceName); 
		}

		/// <summary>
		/// Lookup that can seed a missing entry: a found string wins and the default is ignored;
		/// otherwise a non-empty default is handed to the repository and returned; otherwise the
		/// same bracketed placeholder as Get(name) comes back. The result is never null.
		/// </summary>
		public static string Get(string resourceName, string defaultValue)
		{
			// The as cast turns a non-string resource value into null, so such a key is treated
			// the same as a missing one by the checks below, including the SetResource call.
			var ret = HttpContext.GetGlobalResourceObject("NBFileManager", resourceName) as string;
			// Both conditions are needed: an existing string must not be overwritten, and a null
			// or empty default must not be written. E.g. Get("X", "") with no entry skips this
			// block and returns "[NBFileManager.X]", while Get("X", "Save") stores and returns
			// "Save".
			if (ret == null && string.IsNullOrEmpty(defaultValue) == false)
			{
				// Arguments are the class key, the resource name, an empty string in the third
				// position, and the default as the value. Whether the entry becomes visible to
				// later GetGlobalResourceObject calls in this process depends on the repository
				// and resource provider, which this method does not check; it returns the default
				// directly instead.
				NBResourceRepository.Current.SetResource("NBFileManager", resourceName, "", defaultValue);
				// Returning the default here means the caller gets the intended text on this call,
				// even if the repository write has not yet reached the resource provider.
				ret = defaultValue;
			}

			// Reached with ret non-null either from the lookup or from the default branch just
			// above.
			if (ret != null)
				return ret;

			// Only reached when the lookup found no string and the default was null or empty.
			return string.Format("[NBFileManager.{0}]", resourceName); 
		}
		
		#endregion
        #region AddNewFile
		/// <summary>
		/// Pattern shared by every property below: one lookup in the "NBFileManager" set with a
		/// fixed key, returned as object. A missing key yields null here, not the
		/// "[NBFileManager.AddNewFile]" placeholder that Get would give, and no default is ever
		/// written, so callers must cope with null themselves.
		/// </summary>
		public static object AddNewFile
		{
			get
			{
				// The two-argument GetGlobalResourceObject overload resolves against the current
				// UI culture, so the same property can return different text on different
				// requests.
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "AddNewFile");
				return obj;
			}
		}
		#endregion
        #region AddNewFolder
		/// <summary>
		/// The key is a string literal that happens to equal the property name; the compiler does
		/// not link them, so renaming the property keeps reading the old key, and editing only the
		/// literal changes which entry is read.
		/// </summary>
		public static object AddNewFolder
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "AddNewFolder");
				return obj;
			}
		}
		#endregion
        #region ClipboardCopy
		/// <summary>
		/// Each read of the property repeats the lookup; there is no cached field, so a culture
		/// change between reads is reflected immediately.
		/// </summary>
		public static object ClipboardCopy
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ClipboardCopy");
				return obj;
			}
		}
		#endregion
        #region ClipboardCut
		public static object ClipboardCut
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ClipboardCut");
				return obj;
			}
		}
		#endregion
        #region ClipboardPaste
		public static object ClipboardPaste
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ClipboardPaste");
				return obj;
			}
		}
		#endregion
        #region ConfirmCancelWithoutSave
		/// <summary>
		/// The value comes back typed as object, so callers that need text must cast it or call
		/// ToString; a ToString call on a missing entry's null result throws.
		/// </summary>
		public static object ConfirmCancelWithoutSave
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ConfirmCancelWithoutSave");
				return obj;
			}
		}
		#endregion
        #region ConfirmDeleteItem
		/// <summary>
		/// ConfirmDeleteItem and ConfirmDeleteItems below are distinct keys, and each property
		/// reads only its own entry with no fallback from one to the other.
		/// </summary>
		public static object ConfirmDeleteItem
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ConfirmDeleteItem");
				return obj;
			}
		}
		#endregion
        #region ConfirmDeleteItems
		public static object ConfirmDeleteItems
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ConfirmDeleteItems");
				return obj;
			}
		}
		#endregion
        #region ConfirmOverwrite
		public static object ConfirmOverwrite
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ConfirmOverwrite");
				return obj;
			}
		}
		#endregion
        #region ConfirmProceedToDelete
		public static object ConfirmProceedToDelete
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ConfirmProceedToDelete");
				return obj;
			}
		}
		#endregion
        #region ConfirmProceedWithoutSave
		public static object ConfirmProceedWithoutSave
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ConfirmProceedWithoutSave");
				return obj;
			}
		}
		#endregion
        #region DlgClose
		public static object DlgClose
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "DlgClose");
				return obj;
			}
		}
		#endregion
        #region DlgInsert
		public static object DlgInsert
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "DlgInsert");
				return obj;
			}
		}
		#endregion
        #region ErrorFileAlreadyExist
		/// <summary>
		/// ErrorFileAlreadyExist and ErrorFilenameAlreadyExists (further down) differ in spelling
		/// and are separate keys; each property returns only the entry whose name matches its
		/// literal exactly.
		/// </summary>
		public static object ErrorFileAlreadyExist
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ErrorFileAlreadyExist");
				return obj;
			}
		}
		#endregion
        #region ErrorFilenameAlreadyExists
		public static object ErrorFilenameAlreadyExists
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ErrorFilenameAlreadyExists");
				return obj;
			}
		}
		#endregion
        #region ErrorFileTypeNotHandled
		public static object ErrorFileTypeNotHandled
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ErrorFileTypeNotHandled");
				return obj;
			}
		}
		#endregion
        #region ErrorFolderAlreadyExist
		public static object ErrorFolderAlreadyExist
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ErrorFolderAlreadyExist");
				return obj;
			}
		}
		#endregion
        #region FileIsLocked
		public static object FileIsLocked
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "FileIsLocked");
				return obj;
			}
		}
		#endregion
        #region FileListRefresh
		public static object FileListRefresh
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "FileListRefresh");
				return obj;
			}
		}
		#endregion
        #region FileName
		public static object FileName
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "FileName");
				return obj;
			}
		}
		#endregion
        #region GlossaryAlt
		public static object GlossaryAlt
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryAlt");
				return obj;
			}
		}
		#endregion
        #region GlossaryBorderColor
		/// <summary>
		/// Because the getter does no cast, a non-string resource value is returned unchanged; Get
		/// would instead turn the same entry into the bracketed placeholder.
		/// </summary>
		public static object GlossaryBorderColor
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryBorderColor");
				return obj;
			}
		}
		#endregion
        #region GlossaryBorderWidth
		public static object GlossaryBorderWidth
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryBorderWidth");
				return obj;
			}
		}
		#endregion
        #region GlossaryCameraManufacturer
		public static object GlossaryCameraManufacturer
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryCameraManufacturer");
				return obj;
			}
		}
		#endregion
        #region GlossaryCameraModel
		public static object GlossaryCameraModel
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryCameraModel");
				return obj;
			}
		}
		#endregion
        #region GlossaryCancel
		public static object GlossaryCancel
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryCancel");
				return obj;
			}
		}
		#endregion
        #region GlossaryChangeDate
		public static object GlossaryChangeDate
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryChangeDate");
				return obj;
			}
		}
		#endregion
        #region GlossaryComment
		public static object GlossaryComment
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryComment");
				return obj;
			}
		}
		#endregion
        #region GlossaryCreatedDate
		public static object GlossaryCreatedDate
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryCreatedDate");
				return obj;
			}
		}
		#endregion
        #region GlossaryCSSClass
		public static object GlossaryCSSClass
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryCSSClass");
				return obj;
			}
		}
		#endregion
        #region GlossaryHeight
		/// <summary>
		/// Same lookup shape as the other getters: null when the "NBFileManager" set has no such
		/// key for the current culture chain.
		/// </summary>
		public static object GlossaryHeight
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryHeight");
				return obj;
			}
		}
		#endregion
        #region GlossaryImageFormat
		public static object GlossaryImageFormat
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryImageFormat");
				return obj;
			}
		}
		#endregion
        #region GlossaryInsert
		public static object GlossaryInsert
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryInsert");
				return obj;
			}
		}
		#endregion
        #region GlossaryKeywords
		public static object GlossaryKeywords
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryKeywords");
				return obj;
			}
		}
		#endregion
        #region GlossaryLongdescAlt
		public static object GlossaryLongdescAlt
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryLongdescAlt");
				return obj;
			}
		}
		#endregion
        #region GlossaryPhotoDate
		public static object GlossaryPhotoDate
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryPhotoDate");
				return obj;
			}
		}
		#endregion
        #region GlossarySave
		public static object GlossarySave
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossarySave");
				return obj;
			}
		}
		#endregion
        #region GlossarySaveAs
		public static object GlossarySaveAs
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossarySaveAs");
				return obj;
			}
		}
		#endregion
        #region GlossarySearch
		public static object GlossarySearch
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossarySearch");
				return obj;
			}
		}
		#endregion
        #region GlossarySize
		public static object GlossarySize
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossarySize");
				return obj;
			}
		}
		#endregion
        #region GlossarySubject
		public static object GlossarySubject
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossarySubject");
				return obj;
			}
		}
		#endregion
        #region GlossaryTitle
		public static object GlossaryTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryTitle");
				return obj;
			}
		}
		#endregion
        #region GlossaryWidth
		public static object GlossaryWidth
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "GlossaryWidth");
				return obj;
			}
		}
		#endregion
        #region ImgArchiveAddToArchive
		/// <summary>
		/// These getters never call NBResourceRepository, so reading a missing key here leaves the
		/// repository untouched, unlike Get with a non-empty default.
		/// </summary>
		public static object ImgArchiveAddToArchive
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgArchiveAddToArchive");
				return obj;
			}
		}
		#endregion
        #region ImgArchiveLabelCreateDate
		public static object ImgArchiveLabelCreateDate
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgArchiveLabelCreateDate");
				return obj;
			}
		}
		#endregion
        #region ImgArchiveLabelFileName
		public static object ImgArchiveLabelFileName
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgArchiveLabelFileName");
				return obj;
			}
		}
		#endregion
        #region ImgArchiveLabelFileSize
		public static object ImgArchiveLabelFileSize
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgArchiveLabelFileSize");
				return obj;
			}
		}
		#endregion
        #region ImgArchiveLabelHashsum
		public static object ImgArchiveLabelHashsum
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgArchiveLabelHashsum");
				return obj;
			}
		}
		#endregion
        #region ImgArchiveLabelImageFormat
		public static object ImgArchiveLabelImageFormat
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgArchiveLabelImageFormat");
				return obj;
			}
		}
		#endregion
        #region ImgArchiveLabelZipContent
		public static object ImgArchiveLabelZipContent
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgArchiveLabelZipContent");
				return obj;
			}
		}
		#endregion
        #region ImgCropExec
		/// <summary>
		/// The key literal is the only thing that distinguishes this getter from its neighbours; a
		/// typo in it silently yields null rather than a compile error.
		/// </summary>
		public static object ImgCropExec
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgCropExec");
				return obj;
			}
		}
		#endregion
        #region ImgCropHeightShortLabel
		public static object ImgCropHeightShortLabel
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgCropHeightShortLabel");
				return obj;
			}
		}
		#endregion
        #region ImgCropHeightTitle
		public static object ImgCropHeightTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgCropHeightTitle");
				return obj;
			}
		}
		#endregion
        #region ImgCropPropFree
		public static object ImgCropPropFree
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgCropPropFree");
				return obj;
			}
		}
		#endregion
        #region ImgCropPropOwn
		public static object ImgCropPropOwn
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgCropPropOwn");
				return obj;
			}
		}
		#endregion
        #region ImgCropPropSpec
		public static object ImgCropPropSpec
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgCropPropSpec");
				return obj;
			}
		}
		#endregion
        #region ImgCropPropTitle
		public static object ImgCropPropTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgCropPropTitle");
				return obj;
			}
		}
		#endregion
        #region ImgCropToggleTitle
		public static object ImgCropToggleTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgCropToggleTitle");
				return obj;
			}
		}
		#endregion
        #region ImgCropWidthShortLabel
		public static object ImgCropWidthShortLabel
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgCropWidthShortLabel");
				return obj;
			}
		}
		#endregion
        #region ImgCropWidthTitle
		public static object ImgCropWidthTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgCropWidthTitle");
				return obj;
			}
		}
		#endregion
        #region ImgHeightShortLabel
		/// <summary>
		/// ImgHeightShortLabel and ImgCropHeightShortLabel above are separate keys and are resolved
		/// independently.
		/// </summary>
		public static object ImgHeightShortLabel
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgHeightShortLabel");
				return obj;
			}
		}
		#endregion
        #region ImgHeightTitle
		public static object ImgHeightTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgHeightTitle");
				return obj;
			}
		}
		#endregion
        #region ImgKeepProportionsTitle
		public static object ImgKeepProportionsTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgKeepProportionsTitle");
				return obj;
			}
		}
		#endregion
        #region ImgWidthShortLabel
		public static object ImgWidthShortLabel
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgWidthShortLabel");
				return obj;
			}
		}
		#endregion
        #region ImgWidthTitle
		public static object ImgWidthTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ImgWidthTitle");
				return obj;
			}
		}
		#endregion
        #region ItemDelete
		public static object ItemDelete
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ItemDelete");
				return obj;
			}
		}
		#endregion
        #region ItemRename
		public static object ItemRename
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ItemRename");
				return obj;
			}
		}
		#endregion
        #region ListModeDetails
		public static object ListModeDetails
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ListModeDetails");
				return obj;
			}
		}
		#endregion
        #region ListModeThumbnails
		public static object ListModeThumbnails
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ListModeThumbnails");
				return obj;
			}
		}
		#endregion
        #region ManagerFlipClockwise
		/// <summary>
		/// Every call performs a full resource lookup, so code that reads the same property many
		/// times in a loop repeats that work each time.
		/// </summary>
		public static object ManagerFlipClockwise
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ManagerFlipClockwise");
				return obj;
			}
		}
		#endregion
        #region ManagerFlipCounterClockwise
		public static object ManagerFlipCounterClockwise
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ManagerFlipCounterClockwise");
				return obj;
			}
		}
		#endregion
        #region ManagerFlipHorizontal
		public static object ManagerFlipHorizontal
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ManagerFlipHorizontal");
				return obj;
			}
		}
		#endregion
        #region ManagerFlipVertical
		public static object ManagerFlipVertical
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ManagerFlipVertical");
				return obj;
			}
		}
		#endregion
        #region ManagerTextBegin
		public static object ManagerTextBegin
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ManagerTextBegin");
				return obj;
			}
		}
		#endregion
        #region ManagerTextEnd
		public static object ManagerTextEnd
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ManagerTextEnd");
				return obj;
			}
		}
		#endregion
        #region ManagerTitle
		public static object ManagerTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ManagerTitle");
				return obj;
			}
		}
		#endregion
        #region MetaSaveText
		public static object MetaSaveText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "MetaSaveText");
				return obj;
			}
		}
		#endregion
        #region NewFolder
		public static object NewFolder
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "NewFolder");
				return obj;
			}
		}
		#endregion
        #region PasteTooltipFormatString
		/// <summary>
		/// Returned as object like the others; any formatting a caller applies has to cast the
		/// value to string first, and a null result from a missing key cannot be used as a format
		/// string.
		/// </summary>
		public static object PasteTooltipFormatString
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "PasteTooltipFormatString");
				return obj;
			}
		}
		#endregion
        #region PressShiftKeepProp
		public static object PressShiftKeepProp
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "PressShiftKeepProp");
				return obj;
			}
		}
		#endregion
        #region Rename
		public static object Rename
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "Rename");
				return obj;
			}
		}
		#endregion
        #region ReplaceFile
		/// <summary>
		/// The ReplaceFile entries that follow are independent keys; a missing one returns null for
		/// that property alone without affecting the others.
		/// </summary>
		public static object ReplaceFile
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ReplaceFile");
				return obj;
			}
		}
		#endregion
        #region ReplaceFileCancelTitle
		public static object ReplaceFileCancelTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ReplaceFileCancelTitle");
				return obj;
			}
		}
		#endregion
        #region ReplaceFileSaveTitle
		public static object ReplaceFileSaveTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ReplaceFileSaveTitle");
				return obj;
			}
		}
		#endregion
        #region ReplaceFileSourceFileToReplace
		public static object ReplaceFileSourceFileToReplace
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ReplaceFileSourceFileToReplace");
				return obj;
			}
		}
		#endregion
        #region ReplaceFileTargetReplaceInfo
		public static object ReplaceFileTargetReplaceInfo
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ReplaceFileTargetReplaceInfo");
				return obj;
			}
		}
		#endregion
        #region ReplaceFileTargetReplaceWith
		public static object ReplaceFileTargetReplaceWith
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ReplaceFileTargetReplaceWith");
				return obj;
			}
		}
		#endregion
        #region ReplaceFileTargetReplaceWithThis
		public static object ReplaceFileTargetReplaceWithThis
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ReplaceFileTargetReplaceWithThis");
				return obj;
			}
		}
		#endregion
        #region SaveDlgSaveAsCancelTitle
		/// <summary>
		/// Same fixed-key lookup; the result depends only on the key literal and the current UI
		/// culture.
		/// </summary>
		public static object SaveDlgSaveAsCancelTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "SaveDlgSaveAsCancelTitle");
				return obj;
			}
		}
		#endregion
        #region SaveDlgSaveAsCurrentLabel
		public static object SaveDlgSaveAsCurrentLabel
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "SaveDlgSaveAsCurrentLabel");
				return obj;
			}
		}
		#endregion
        #region SaveDlgSaveAsCurrentTitle
		public static object SaveDlgSaveAsCurrentTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "SaveDlgSaveAsCurrentTitle");
				return obj;
			}
		}
		#endregion
        #region SaveDlgSaveAsNewLabel
		public static object SaveDlgSaveAsNewLabel
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "SaveDlgSaveAsNewLabel");
				return obj;
			}
		}
		#endregion
        #region SaveDlgSaveAsNewTitle
		public static object SaveDlgSaveAsNewTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "SaveDlgSaveAsNewTitle");
				return obj;
			}
		}
		#endregion
        #region UploadConfirmZip
		/// <summary>
		/// If this key is absent, callers get null rather than the
		/// "[NBFileManager.UploadConfirmZip]" marker, so a gap in translations may go unnoticed
		/// unless the caller checks.
		/// </summary>
		public static object UploadConfirmZip
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "UploadConfirmZip");
				return obj;
			}
		}
		#endregion
        #region UploadFileTitle
		public static object UploadFileTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "UploadFileTitle");
				return obj;
			}
		}
		#endregion
        #region UploadMessageNotHandleType
		public static object UploadMessageNotHandleType
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "UploadMessageNotHandleType");
				return obj;
			}
		}
		#endregion
        #region UploadMessagePickAFile
		public static object UploadMessagePickAFile
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "UploadMessagePickAFile");
				return obj;
			}
		}
		#endregion
        #region UploadSelectFileTitle
		public static object UploadSelectFileTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "UploadSelectFileTitle");
				return obj;
			}
		}
		#endregion
        #region UploadText
		public static object UploadText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "UploadText");
				return obj;
			}
		}
		#endregion
        #region UploadZipExtractText
		public static object UploadZipExtractText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "UploadZipExtractText");
				return obj;
			}
		}
		#endregion
        #region UploadZipExtractTitle
		public static object UploadZipExtractTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "UploadZipExtractTitle");
				return obj;
			}
		}
		#endregion
        #region UploadZipKeepText
		public static object UploadZipKeepText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "UploadZipKeepText");
				return obj;
			}
		}
		#endregion
        #region UploadZipKeepTitle
		public static object UploadZipKeepTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "UploadZipKeepTitle");
				return obj;
			}
		}
		#endregion
        #region ZoomImageFullWidth
		/// <summary>
		/// Last getter of the "NBFileManager" set; new entries follow the same shape with their own
		/// key literal and the shared class key.
		/// </summary>
		public static object ZoomImageFullWidth
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NBFileManager", "ZoomImageFullWidth");
				return obj;
			}
		}
		#endregion
    }

	/// <summary>
	/// Counterpart of NBFileManager for the "NewMailDlg" resource set, with the same static-only,
	/// no-cache design and the same Get overloads and placeholder format, differing only in the
	/// class key used in every lookup.
	/// </summary>
	public sealed class NewMailDlg
	{
		#region Application value getters
		
		/// <summary>
		/// Returns the string entry when present, otherwise "[NewMailDlg.&lt;name&gt;]"; e.g.
		/// Get("PageTitle") with no entry gives "[NewMailDlg.PageTitle]". The result is never null
		/// and nothing is written.
		/// </summary>
		public static string Get(string resourceName)
		{
			// The as cast maps both a missing key and a non-string value to null, so both reach
			// the placeholder, matching the pattern-match form used in NBFileManager.Get.
			var ret = HttpContext.GetGlobalResourceObject("NewMailDlg", resourceName) as string;
			if (ret != null)
				return ret;

			// The prefix names this set, so a placeholder on screen shows which of the two sets
			// lacks the key.
			return string.Format("[NewMailDlg.{0}]", resourceName); 
		}

		/// <summary>
		/// Same rules as NBFileManager.Get with a default: a found string wins, a non-empty default
		/// is passed on and returned, and a null or empty default leads to the placeholder.
		/// </summary>
		public static string Get(string resourceName, string defaultValue)
		{
			var ret = HttpContext.GetGlobalResourceObject("NewMailDlg", resourceName) as string;
			// Guards against overwriting an existing string and against writing an empty default;
			// Get("X", null) with no entry skips the write.
			if (ret == null && string.IsNullOrEmpty(defaultValue) == false)
			{
				// The class key passed here is "NewMailDlg", so a default supplied through this
				// class goes to this set and not to "NBFileManager", even if the resource name is
				// the same.
				NBResourceRepository.Current.SetResource("NewMailDlg", resourceName, "", defaultValue);
				ret = defaultValue;
			}

			// Non-null here means either the looked-up string or the default just assigned.
			if (ret != null)
				return ret;

			return string.Format("[NewMailDlg.{0}]", resourceName); 
		}
		
		#endregion
        #region btnAttachDoneResource1Text
		/// <summary>
		/// Every property below reads from the "NewMailDlg" set only, so a key with the same name
		/// in "NBFileManager" is never found through these getters; a miss returns null, never the
		/// placeholder.
		/// </summary>
		public static object btnAttachDoneResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnAttachDoneResource1Text");
				return obj;
			}
		}
		#endregion
        #region btnAttachResource1AlternateText
		public static object btnAttachResource1AlternateText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnAttachResource1AlternateText");
				return obj;
			}
		}
		#endregion
        #region btnAttachResource1ToolTip
		public static object btnAttachResource1ToolTip
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnAttachResource1ToolTip");
				return obj;
			}
		}
		#endregion
        #region btnBackStatusToDraft
		public static object btnBackStatusToDraft
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnBackStatusToDraft");
				return obj;
			}
		}
		#endregion
        #region btnBCCContactsResource1AlternateText
		public static object btnBCCContactsResource1AlternateText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnBCCContactsResource1AlternateText");
				return obj;
			}
		}
		#endregion
        #region btnCCContactsResource1AlternateText
		public static object btnCCContactsResource1AlternateText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnCCContactsResource1AlternateText");
				return obj;
			}
		}
		#endregion
        #region btnContactGroupResource1AlternateText
		public static object btnContactGroupResource1AlternateText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnContactGroupResource1AlternateText");
				return obj;
			}
		}
		#endregion
        #region btnEdit
		/// <summary>
		/// Returns the raw lookup result; there is no default handling and nothing is written back
		/// when the key is absent.
		/// </summary>
		public static object btnEdit
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnEdit");
				return obj;
			}
		}
		#endregion
        #region btnOkContactsResource1Text
		public static object btnOkContactsResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnOkContactsResource1Text");
				return obj;
			}
		}
		#endregion
        #region btnQuickSendText
		public static object btnQuickSendText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnQuickSendText");
				return obj;
			}
		}
		#endregion
        #region btnRefreshAttachmentsResource1Text
		public static object btnRefreshAttachmentsResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnRefreshAttachmentsResource1Text");
				return obj;
			}
		}
		#endregion
        #region btnSearchResource1Text
		public static object btnSearchResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnSearchResource1Text");
				return obj;
			}
		}
		#endregion
        #region btnSendAndCloseTicketText
		public static object btnSendAndCloseTicketText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnSendAndCloseTicketText");
				return obj;
			}
		}
		#endregion
        #region btnSendForApproval
		public static object btnSendForApproval
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnSendForApproval");
				return obj;
			}
		}
		#endregion
        #region btnSendResource1Text
		public static object btnSendResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnSendResource1Text");
				return obj;
			}
		}
		#endregion
        #region btnToContactsResource1AlternateText
		public static object btnToContactsResource1AlternateText
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "btnToContactsResource1AlternateText");
				return obj;
			}
		}
		#endregion
        #region cbxSendSubMailsResource1Text
		public static object cbxSendSubMailsResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "cbxSendSubMailsResource1Text");
				return obj;
			}
		}
		#endregion
        #region CommentsByAuthOperator
		/// <summary>
		/// CommentsByAuthOperator and CommentsToOperator are separate keys; each getter reads only
		/// the entry that matches its literal exactly.
		/// </summary>
		public static object CommentsByAuthOperator
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "CommentsByAuthOperator");
				return obj;
			}
		}
		#endregion
        #region CommentsToOperator
		public static object CommentsToOperator
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "CommentsToOperator");
				return obj;
			}
		}
		#endregion
        #region HideMessageCustomers
		public static object HideMessageCustomers
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "HideMessageCustomers");
				return obj;
			}
		}
		#endregion
        #region insertDescription
		/// <summary>
		/// The insert-prefixed getters start with lowercase letters because the property names
		/// mirror the key literals; the key string is what the lookup uses, not the casing of the
		/// C# identifier.
		/// </summary>
		public static object insertDescription
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "insertDescription");
				return obj;
			}
		}
		#endregion
        #region insertEndDate
		public static object insertEndDate
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "insertEndDate");
				return obj;
			}
		}
		#endregion
        #region insertErrandURL
		public static object insertErrandURL
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "insertErrandURL");
				return obj;
			}
		}
		#endregion
        #region insertSolution
		public static object insertSolution
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "insertSolution");
				return obj;
			}
		}
		#endregion
        #region insertStandardResponse
		public static object insertStandardResponse
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "insertStandardResponse");
				return obj;
			}
		}
		#endregion
        #region insertTicketNumber
		public static object insertTicketNumber
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "insertTicketNumber");
				return obj;
			}
		}
		#endregion
        #region lblAttachedFilesResource1Text
		public static object lblAttachedFilesResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "lblAttachedFilesResource1Text");
				return obj;
			}
		}
		#endregion
        #region lblBCCLabelResource1Text
		public static object lblBCCLabelResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "lblBCCLabelResource1Text");
				return obj;
			}
		}
		#endregion
        #region lblCCLabelResource1Text
		public static object lblCCLabelResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "lblCCLabelResource1Text");
				return obj;
			}
		}
		#endregion
        #region lblContactSearchHeaderResource1Text
		public static object lblContactSearchHeaderResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "lblContactSearchHeaderResource1Text");
				return obj;
			}
		}
		#endregion
        #region lblContactsResource1Text
		public static object lblContactsResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "lblContactsResource1Text");
				return obj;
			}
		}
		#endregion
        #region lblNotInitedResource1Text
		public static object lblNotInitedResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "lblNotInitedResource1Text");
				return obj;
			}
		}
		#endregion
        #region lblSenderLabelResource1Text
		public static object lblSenderLabelResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "lblSenderLabelResource1Text");
				return obj;
			}
		}
		#endregion
        #region lblSubjectLabelResource1Text
		public static object lblSubjectLabelResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "lblSubjectLabelResource1Text");
				return obj;
			}
		}
		#endregion
        #region lblToLabelResource1Text
		public static object lblToLabelResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "lblToLabelResource1Text");
				return obj;
			}
		}
		#endregion
        #region ListItemResource1Text
		/// <summary>
		/// ListItemResource1Text, 2Text and 3Text are three independent keys; a missing one yields
		/// null for that property alone.
		/// </summary>
		public static object ListItemResource1Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "ListItemResource1Text");
				return obj;
			}
		}
		#endregion
        #region ListItemResource2Text
		public static object ListItemResource2Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "ListItemResource2Text");
				return obj;
			}
		}
		#endregion
        #region ListItemResource3Text
		public static object ListItemResource3Text
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "ListItemResource3Text");
				return obj;
			}
		}
		#endregion
        #region MustSelectTickets
		public static object MustSelectTickets
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "MustSelectTickets");
				return obj;
			}
		}
		#endregion
        #region NotApprovedMessageRequiresComment
		/// <summary>
		/// Returned as object; a caller showing it as text must cast or convert it, and a missing
		/// entry gives null.
		/// </summary>
		public static object NotApprovedMessageRequiresComment
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "NotApprovedMessageRequiresComment");
				return obj;
			}
		}
		#endregion
        #region PageTitle
		public static object PageTitle
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "PageTitle");
				return obj;
			}
		}
		#endregion
        #region revToResource1ErrorMessage
		public static object revToResource1ErrorMessage
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "revToResource1ErrorMessage");
				return obj;
			}
		}
		#endregion
        #region SelectAll
		public static object SelectAll
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "SelectAll");
				return obj;
			}
		}
		#endregion
        #region SelectTickets
		public static object SelectTickets
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "SelectTickets");
				return obj;
			}
		}
		#endregion
        #region SendAsEmail
		public static object SendAsEmail
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "SendAsEmail");
				return obj;
			}
		}
		#endregion
        #region SendEmail
		public static object SendEmail
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "SendEmail");
				return obj;
			}
		}
		#endregion
        #region SendMessageToTicket
		public static object SendMessageToTicket
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "SendMessageToTicket");
				return obj;
			}
		}
		#endregion
        #region txtDuplicateAddress
		/// <summary>
		/// Each read repeats the lookup against the current UI culture; nothing is stored between
		/// calls.
		/// </summary>
		public static object txtDuplicateAddress
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "txtDuplicateAddress");
				return obj;
			}
		}
		#endregion
        #region txtNoAddress
		public static object txtNoAddress
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "txtNoAddress");
				return obj;
			}
		}
		#endregion
        #region unloadMessage
		public static object unloadMessage
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "unloadMessage");
				return obj;
			}
		}
		#endregion
        #region YourTicketNumber
		/// <summary>
		/// Last getter of the "NewMailDlg" set; it has the same null-on-missing behaviour as every
		/// other property in both classes.
		/// </summary>
		public static object YourTicketNumber
		{
			get
			{
				object obj = HttpContext.GetGlobalResourceObject("NewMailDlg", "YourTicketNumber");
				return obj;
			}
		}
		#endregion
    }
}

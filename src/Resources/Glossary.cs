/*
 * Reads localized texts from the ASP.NET global resource set named "Glossary", using the current
 * thread's UI culture through HttpContext.GetGlobalResourceObject. The two Get methods return
 * strings and turn a null or non-string result into bracketed text such as "[Glossary.Save]". The
 * second Get can also write a caller-supplied default back through the resource repository before
 * returning it. The static properties in the region each read one fixed key and return the
 * provider's raw object, with no conversion or substitution. Nothing is stored between calls, so
 * every read, whether through Get or a property, is a fresh lookup.
 */
using System;
using System.Resources;
using System.Web;

namespace Resources
{
    /// <summary>
    /// Has no fields and no state, so every member passes straight through to the resource
    /// provider. Two reads of the same key can give different text if the thread's UI culture
    /// changes between them.
    /// </summary>
    public sealed class Glossary
    {
        /// <summary>
        /// Returns the entry as text, or bracketed fallback text when the lookup gives nothing
        /// usable, so a caller always receives a non-null string to display. The `as string` cast
        /// means an entry stored as a non-string object is handled exactly like a missing one.
        /// Example: with no "Save" entry in the current culture's chain, the result is
        /// "[Glossary.Save]".
        /// </summary>
        public static string Get(string resourceName)
        {
          // The two-argument overload resolves against the current thread's UI culture, and
          // resource fallback walks parent cultures down to the neutral resources before giving
          // up.
          string res = HttpContext.GetGlobalResourceObject("Glossary", resourceName) as string;
          // Only null is replaced. An entry whose text is empty counts as found and comes back as
          // an empty string. Example: resourceName "Busy" with no usable entry fills the {0} slot
          // and yields "[Glossary.Busy]".
          return res != null ? res : string.Format("[Glossary.{0}]", resourceName);            
        }

        /// <summary>
        /// Uses the same lookup as the one-argument Get, but when nothing is found a non-empty
        /// default becomes the result and is also handed to the resource repository so the key gets
        /// an entry. A null or empty default skips the write and leads to the same bracketed text
        /// as the other overload.
        /// </summary>
        public static string Get(string resourceName, string defaultValue)
        {
          // The lookup runs again on every call and nothing here remembers that a default was
          // written. A later call reaches the write again whenever the provider still returns null
          // for this key.
          string res = HttpContext.GetGlobalResourceObject("Glossary", resourceName) as string;
            // If the returned value is null and a default value exists, save the default value
            if (res == null && !string.IsNullOrEmpty(defaultValue))
            {
                // Writes under the same "Glossary" class key and the requested name, with an empty
                // string as the third argument and the default as the value. The write comes
                // before the assignment below, so if it throws, the exception leaves this method
                // and the caller gets no text at all.
                Rentara.Repository.NBResourceRepository.Current.SetResource("Glossary", resourceName, "", defaultValue);
                // The default is returned for this call whether or not later lookups will see the
                // new entry. Example: Get("NewKey", "New key") with no entry stores "New key" and
                // returns it, while Get("NewKey", "") stores nothing and returns
                // "[Glossary.NewKey]".
                res = defaultValue;
            }
          // res can still be null here only when the default was null or empty, so the caller gets
          // the same bracketed format as the one-argument Get.
          return res != null ? res : string.Format("[Glossary.{0}]", resourceName);            
        }
        #region Glossary

        /// <summary>
        /// The properties from here on return object, not string. They apply no cast and no
        /// bracketed fallback, so a missing or non-text entry reaches the caller as whatever the
        /// provider hands back. Code that needs guaranteed text should convert the value itself or
        /// call Get with the same key.
        /// </summary>
        public static object Account
        {
            get
            {
                // The key literal decides which entry is read, not the property name. Renaming the
                // property leaves the lookup unchanged, while editing the literal points the
                // property at a different entry.
                return HttpContext.GetGlobalResourceObject("Glossary", "Account");
            }
        }

        /// <summary>
        /// In expressions inside Glossary, the simple name Action binds to this property rather
        /// than to the System.Action type. Static members of that type used here would need
        /// qualifying, but type positions such as declarations still resolve to System.Action.
        /// </summary>
        public static object Action
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Action");
            }
        }

        /// <summary>
        /// The result is not cached in this class. Each access calls the provider again, and any
        /// caching of the result is left to the provider.
        /// </summary>
        public static object Active
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Active");
            }
        }

        /// <summary>
        /// Because the result is object, concatenation is a tolerant way to use it. If the provider
        /// returns null, "+ " + Glossary.Add yields just "+ ", since C# treats a null operand in
        /// string concatenation as empty.
        /// </summary>
        public static object Add
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Add");
            }
        }

        /// <summary>
        /// Calling ToString() directly on the result throws NullReferenceException whenever the
        /// provider returns null for this key. Concatenation or Convert.ToString avoids that.
        /// </summary>
        public static object Address
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Address");
            }
        }

        /// <summary>
        /// Convert.ToString on this result gives an empty string instead of throwing when the
        /// provider returns null. Get("Administrators") gives "[Glossary.Administrators]" in the
        /// same case.
        /// </summary>
        public static object Administrators
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Administrators");
            }
        }

        /// <summary>
        /// Reads the same entry Get("All") would read. The only difference is the missing case:
        /// this property returns the provider's result as it is, while Get substitutes
        /// "[Glossary.All]".
        /// </summary>
        public static object All
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "All");
            }
        }

        public static object Appearence
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Appearence");
            }
        }

        /// <summary>
        /// The App-prefixed keys that follow are separate entries. A shared prefix creates no
        /// grouping or fallback, so each one must exist in the resource set on its own.
        /// </summary>
        public static object AppNewObject
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppNewObject");
            }
        }

        public static object AppOrderByAppName
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppOrderByAppName");
            }
        }

        public static object AppOrderByOrderBy
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppOrderByOrderBy");
            }
        }

        public static object AppSelectGroupToAddObjectIn
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppSelectGroupToAddObjectIn");
            }
        }

        public static object AppTreeAddChildObject
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppTreeAddChildObject");
            }
        }

        /// <summary>
        /// Independent of the AppTreeAddChildObject entry above. A missing error text is returned
        /// as the provider gives it and is never replaced by the plain entry's text.
        /// </summary>
        public static object AppTreeAddChildObjectError
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppTreeAddChildObjectError");
            }
        }

        public static object AppTreeAddMainObject
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppTreeAddMainObject");
            }
        }

        /// <summary>
        /// Matches one key and nothing else. The provider looks the key up whole, so no part of a
        /// longer or shorter key is read.
        /// </summary>
        public static object AppTreeChangedMessage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppTreeChangedMessage");
            }
        }

        public static object AppTreeCopy
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppTreeCopy");
            }
        }

        public static object AppTreeDeleteConnection
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppTreeDeleteConnection");
            }
        }

        /// <summary>
        /// Kept apart from AppTreeDeleteConnection. Changing the text under one key leaves the
        /// other unchanged.
        /// </summary>
        public static object AppTreeDeleteConnectionNotPossible
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppTreeDeleteConnectionNotPossible");
            }
        }

        public static object AppTreeDescription
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppTreeDescription");
            }
        }

        /// <summary>
        /// The value comes back unformatted. If the stored text holds format slots such as {0}, the
        /// caller must fill them, for example with string.Format; this property returns the raw
        /// text.
        /// </summary>
        public static object AppTreeDescriptionFlatStructure
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppTreeDescriptionFlatStructure");
            }
        }

        public static object AppTreeEdit
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AppTreeEdit");
            }
        }

        public static object AttachedFiles
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AttachedFiles");
            }
        }

        public static object AvailableObjectGroups
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AvailableObjectGroups");
            }
        }

        public static object AvailableOrganisationGroups
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "AvailableOrganisationGroups");
            }
        }

        /// <summary>
        /// For a text entry the returned object is a string and can be cast with (string) or `as
        /// string`. The cast throws if the entry has another type, while `as string` gives null,
        /// which is the case the Get methods turn into bracketed text.
        /// </summary>
        public static object Back
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Back");
            }
        }
        
        public static object BasicInformation
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "BasicInformation");
            }
        }

        /// <summary>
        /// Busy, BusySaving and BusySending are three unrelated lookups. An entry under one of them
        /// supplies no text for the others.
        /// </summary>
        public static object Busy
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Busy");
            }
        }

        public static object BusySaving
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "BusySaving");
            }
        }
        
        public static object BusySending
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "BusySending");
            }
        }

        /// <summary>
        /// Short keys like this one are matched whole and never as prefixes, so reading By returns
        /// nothing stored under a longer key that begins with the same letters.
        /// </summary>
        public static object By
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "By");
            }
        }

        public static object Cancel
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Cancel");
            }
        }

        public static object Cellphone
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Cellphone");
            }
        }

        public static object CheckAll
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CheckAll");
            }
        }

        public static object Close
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Close");
            }
        }

        /// <summary>
        /// The ConfirmBox and Confirm keys that follow each return their own entry. Any combining
        /// of this text with a specific item is up to the caller, since the value is returned
        /// exactly as stored.
        /// </summary>
        public static object ConfirmBoxDeleteAccount
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmBoxDeleteAccount");
            }
        }

        public static object ConfirmBoxDeleteEMail
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmBoxDeleteEMail");
            }
        }

        /// <summary>
        /// The plural key is a separate entry from ConfirmBoxDeleteEMail above. Neither text is
        /// derived from the other.
        /// </summary>
        public static object ConfirmBoxDeleteEMails
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmBoxDeleteEMails");
            }
        }

        public static object ConfirmBoxDeleteIcon
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmBoxDeleteIcon");
            }
        }

        public static object ConfirmBoxDeleteReminder
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmBoxDeleteReminder");
            }
        }

        public static object ConfirmDeleteDisclaimer
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmDeleteDisclaimer");
            }
        }

        public static object ConfirmDeleteEmailTemplate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmDeleteEmailTemplate");
            }
        }

        public static object ConfirmDeleteSLAMessage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmDeleteSLAMessage");
            }
        }

        public static object ConfirmDeleteSpecialSupportDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmDeleteSpecialSupportDate");
            }
        }

        public static object ConfirmDeleteWelcomeItem
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmDeleteWelcomeItem");
            }
        }

        /// <summary>
        /// The lookup is culture-dependent. Under a UI culture that has no specific entry for this
        /// key, resource fallback supplies the parent or neutral culture's text if one exists.
        /// </summary>
        public static object ConfirmDiscardChanges
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmDiscardChanges");
            }
        }

        public static object ConfirmReopenTicketOnLink
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmReopenTicketOnLink");
            }
        }

        public static object ConfirmShowAllOrganisations
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmShowAllOrganisations");
            }
        }

        public static object ConfirmTreeSave
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmTreeSave");
            }
        }

        /// <summary>
        /// Distinct from ConfirmTreeSave. Each property reads exactly the key in its own literal.
        /// </summary>
        public static object ConfirmTreeSaveNotAdvanced
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConfirmTreeSaveNotAdvanced");
            }
        }

        public static object ConnectSupportHours
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ConnectSupportHours");
            }
        }
        
        public static object CopyEmailTemplateGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CopyEmailTemplateGroup");
            }
        }
        
        /// <summary>
        /// The raw object is returned even when a caller later joins it with other text. Any
        /// spacing or punctuation around it has to come from the stored entry or from the caller.
        /// </summary>
        public static object CopyOf
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CopyOf");
            }
        }

        /// <summary>
        /// The Ctrl keys that follow come in plain and Org-suffixed forms. These are independent
        /// entries: a missing Org entry comes back as the provider returns it and does not fall
        /// back to the plain one.
        /// </summary>
        public static object CtrlC
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CtrlC");
            }
        }

        public static object CtrlDown
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CtrlDown");
            }
        }

        /// <summary>
        /// Reads only the Org-suffixed key, and its result never depends on the CtrlDown entry.
        /// </summary>
        public static object CtrlDownOrg
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CtrlDownOrg");
            }
        }

        public static object CtrlUp
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CtrlUp");
            }
        }

        public static object CtrlUpOrg
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CtrlUpOrg");
            }
        }

        public static object CtrlV
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CtrlV");
            }
        }

        public static object CtrlVOrg
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CtrlVOrg");
            }
        }

        public static object CtrlX
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CtrlX");
            }
        }

        public static object CtrlXOrg
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "CtrlXOrg");
            }
        }

        /// <summary>
        /// The property name is the key itself, so a word that also appears as a type elsewhere has
        /// no effect on what is read.
        /// </summary>
        public static object Date
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Date");
            }
        }

        /// <summary>
        /// In expressions inside Glossary, the simple name Delegate binds to this property instead
        /// of the System.Delegate type. Calls to that type's static members written here would need
        /// a qualified name.
        /// </summary>
        public static object Delegate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Delegate");
            }
        }

        public static object Delete
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Delete");
            }
        }

        public static object DeletePublicSearchPage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "DeletePublicSearchPage");
            }
        }

        /// <summary>
        /// Disclaimer and Disclaimers are separate keys. The plural is not built from the singular,
        /// so both need their own entry.
        /// </summary>
        public static object Disclaimer
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Disclaimer");
            }
        }

        public static object DisclaimerAcceptButton
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "DisclaimerAcceptButton");
            }
        }

        public static object DisclaimerActivate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "DisclaimerActivate");
            }
        }

        /// <summary>
        /// The key names one entry only. No numeric parsing happens here: the value is returned as
        /// the stored object whatever its content.
        /// </summary>
        public static object DisclaimerInterval
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "DisclaimerInterval");
            }
        }

        public static object Disclaimers
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Disclaimers");
            }
        }

        public static object DocumentArchiveTitle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "DocumentArchiveTitle");
            }
        }

        /// <summary>
        /// Like every property in this region, this performs no null check. Callers that display
        /// the value directly should be prepared for a null result from the provider.
        /// </summary>
        public static object Draft
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Draft");
            }
        }

        public static object Edit
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Edit");
            }
        }

        public static object EditTemplate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EditTemplate");
            }
        }

        public static object EMail
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EMail");
            }
        }

        /// <summary>
        /// The key keeps its lowercase first letter, and the property mirrors it letter for letter
        /// because the literal is passed to the provider exactly as written.
        /// </summary>
        public static object emailAccountRegToInfoText
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "emailAccountRegToInfoText");
            }
        }

        public static object EmailAndMessages
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailAndMessages");
            }
        }

        public static object EmailAttachErrandFile
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailAttachErrandFile");
            }
        }

        public static object EmailAttachNewFile
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailAttachNewFile");
            }
        }

        public static object EmailHasComments
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailHasComments");
            }
        }

        public static object EmailTemplate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailTemplate");
            }
        }

        /// <summary>
        /// The EmailTemplateGroup keys that follow are five independent lookups. Adding a sixth
        /// means adding a property with its own literal, or calling Get with the new key.
        /// </summary>
        public static object EmailTemplateGroupConnectedObjects
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailTemplateGroupConnectedObjects");
            }
        }

        public static object EmailTemplateGroupInactivationMessage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailTemplateGroupInactivationMessage");
            }
        }

        public static object EmailTemplateGroupInvalidName
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailTemplateGroupInvalidName");
            }
        }

        public static object EmailTemplateGroupNoConnectedObjects
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailTemplateGroupNoConnectedObjects");
            }
        }

        public static object EmailTemplateGroupViewAllConnections
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailTemplateGroupViewAllConnections");
            }
        }

        public static object EmailTemplateType
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmailTemplateType");
            }
        }

        public static object EmbedAsImage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "EmbedAsImage");
            }
        }

        /// <summary>
        /// The Errand keys from here through ErrandTitle each read one entry. A shared prefix does
        /// not let one entry stand in for another.
        /// </summary>
        public static object ErrandDescription
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ErrandDescription");
            }
        }

        public static object ErrandKey
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ErrandKey");
            }
        }

        public static object ErrandLink
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ErrandLink");
            }
        }

        public static object ErrandMap
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ErrandMap");
            }
        }

        public static object ErrandSolution
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ErrandSolution");
            }
        }

        public static object ErrandTitle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ErrandTitle");
            }
        }

        public static object Error
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Error");
            }
        }

        /// <summary>
        /// Returns the entry for this exact key. Where the text appears, whether in a dialog or on
        /// a page, is decided by the caller.
        /// </summary>
        public static object ErrorBoxNoToAddress
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ErrorBoxNoToAddress");
            }
        }

        public static object ErrorMessage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ErrorMessage");
            }
        }

        public static object ErrorNoEMailAccount
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ErrorNoEMailAccount");
            }
        }

        public static object ExpectedEndDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ExpectedEndDate");
            }
        }

        public static object ExpectedStartDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ExpectedStartDate");
            }
        }

        /// <summary>
        /// ExternalOperators and the two longer keys after it are three separate entries, and the
        /// blank lines between their declarations have no effect on lookup.
        /// </summary>
        public static object ExternalOperators
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ExternalOperators");
            }
        }


        public static object ExternalOperatorsWithoutTicketLists
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ExternalOperatorsWithoutTicketLists");
            }
        }


        public static object ExternalOperatorsWithTicketLists
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ExternalOperatorsWithTicketLists");
            }
        }

        /// <summary>
        /// FaqSearchMode0, 1 and 2 are three fixed keys; there is no indexed accessor. A caller
        /// holding a mode number can build the key for Get instead: n = 2 gives Get("FaqSearchMode"
        /// + 2), which reads "FaqSearchMode2", while n = 3 with no such entry returns
        /// "[Glossary.FaqSearchMode3]".
        /// </summary>
        public static object FaqSearchMode0
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "FaqSearchMode0");
            }
        }

        public static object FaqSearchMode1
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "FaqSearchMode1");
            }
        }

        public static object FaqSearchMode2
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "FaqSearchMode2");
            }
        }

        /// <summary>
        /// Separate from the three numbered mode keys above. Reading the label entry never returns
        /// a mode text.
        /// </summary>
        public static object FaqSearchModeLabel
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "FaqSearchModeLabel");
            }
        }

        public static object FaqUrlIsObjects
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "FaqUrlIsObjects");
            }
        }

        public static object FaqUrlIsPopErrand
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "FaqUrlIsPopErrand");
            }
        }

        /// <summary>
        /// Each FaqUrlIs key is its own entry. The value comes back as stored, with no conversion
        /// to a flag or any other type.
        /// </summary>
        public static object FaqUrlIsPopup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "FaqUrlIsPopup");
            }
        }
        
        public static object Fax
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Fax");
            }
        }

        public static object FileName
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "FileName");
            }
        }

        public static object FirstSupportGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "FirstSupportGroup");
            }
        }

        public static object FromDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "FromDate");
            }
        }

        public static object GeneralWelcomePage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "GeneralWelcomePage");
            }
        }
        
        public static object Grouping
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Grouping");
            }
        }

        public static object HasBeenClosed
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "HasBeenClosed");
            }
        }

        public static object HasDelegatedErrand
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "HasDelegatedErrand");
            }
        }

        /// <summary>
        /// The numeric suffix is part of the key string. Only the numbers listed in these
        /// properties have properties; any other number has to go through Get, where an absent
        /// entry such as Get("HD_Adm_Texts_26") returns "[Glossary.HD_Adm_Texts_26]".
        /// </summary>
        public static object HD_Adm_Texts_25
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "HD_Adm_Texts_25");
            }
        }

        public static object HD_Adm_Texts_32
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "HD_Adm_Texts_32");
            }
        }

        public static object HD_Adm_Texts_43
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "HD_Adm_Texts_43");
            }
        }

        /// <summary>
        /// Consecutive suffixes 43 to 47 are still unrelated lookups. Nothing computes one key from
        /// another.
        /// </summary>
        public static object HD_Adm_Texts_44
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "HD_Adm_Texts_44");
            }
        }

        public static object HD_Adm_Texts_45
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "HD_Adm_Texts_45");
            }
        }

        public static object HD_Adm_Texts_46
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "HD_Adm_Texts_46");
            }
        }

        public static object HD_Adm_Texts_47
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "HD_Adm_Texts_47");
            }
        }

        public static object Heading
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Heading");
            }
        }

        public static object Help
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Help");
            }
        }

        public static object IncludePDF
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "IncludePDF");
            }
        }

        /// <summary>
        /// The InfoBox keys that follow return text only. Any message box or status display that
        /// uses them belongs to the caller.
        /// </summary>
        public static object InfoBoxMailReturnedToDraft
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "InfoBoxMailReturnedToDraft");
            }
        }

        public static object InfoBoxMailSentForApproval
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "InfoBoxMailSentForApproval");
            }
        }

        public static object InfoBoxMailSentOK
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "InfoBoxMailSentOK");
            }
        }

        public static object Language
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Language");
            }
        }

        public static object LastEdited
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "LastEdited");
            }
        }
        
        /// <summary>
        /// Returned as an object. Binding it to a control that calls ToString on its value shows an
        /// empty result if the provider returns null.
        /// </summary>
        public static object ListAll
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ListAll");
            }
        }

        public static object MailAlreadyLinked
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailAlreadyLinked");
            }
        }

        /// <summary>
        /// A prefix entry is returned alone. Joining it to a subject or other text, and any
        /// separator between them, is the caller's job.
        /// </summary>
        public static object MailForwardPrefix
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailForwardPrefix");
            }
        }

        public static object MailReceiptStart
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailReceiptStart");
            }
        }

        public static object MailReceiptSubjectPrefix
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailReceiptSubjectPrefix");
            }
        }

        public static object MailReplyPrefix
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailReplyPrefix");
            }
        }

        /// <summary>
        /// The MailRules keys run from here to MailRulesUseTemplate. Each property is one provider
        /// call, so a page that reads many of them makes one lookup per read.
        /// </summary>
        public static object MailRulesActivate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesActivate");
            }
        }

        public static object MailRulesActivateRule
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesActivateRule");
            }
        }

        public static object MailRulesActive
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesActive");
            }
        }

        public static object MailRulesAddCondition
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesAddCondition");
            }
        }

        public static object MailRulesAddConditionGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesAddConditionGroup");
            }
        }

        public static object MailRulesAddNewRule
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesAddNewRule");
            }
        }

        public static object MailRulesAll
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesAll");
            }
        }

        /// <summary>
        /// MailRulesAnd and MailRulesOr are separate keys. Neither entry is derived from the other
        /// or from MailRulesAll or MailRulesAny.
        /// </summary>
        public static object MailRulesAnd
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesAnd");
            }
        }

        public static object MailRulesAny
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesAny");
            }
        }

        public static object MailRulesAutoClose
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesAutoClose");
            }
        }

        public static object MailRulesAutoCloseDisclaimer
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesAutoCloseDisclaimer");
            }
        }

        /// <summary>
        /// The Btn keys that follow each read their own entry. Button captions for adding,
        /// reordering, cancelling and saving therefore need four separate resource entries.
        /// </summary>
        public static object MailRulesBtnAddNew
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesBtnAddNew");
            }
        }

        public static object MailRulesBtnCancelReordering
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesBtnCancelReordering");
            }
        }

        public static object MailRulesBtnReorder
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesBtnReorder");
            }
        }

        public static object MailRulesBtnSaveReordering
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesBtnSaveReordering");
            }
        }

        public static object MailRulesClosedByUser
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesClosedByUser");
            }
        }

        /// <summary>
        /// The stored text is returned unchanged. Trimming or spacing around it is never adjusted
        /// here.
        /// </summary>
        public static object MailRulesConditionSuffix
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesConditionSuffix");
            }
        }

        public static object MailRulesConfirmDelete
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesConfirmDelete");
            }
        }

        public static object MailRulesContains
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesContains");
            }
        }

        public static object MailRulesCreateForObject
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesCreateForObject");
            }
        }

        public static object MailRulesCreateRule
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesCreateRule");
            }
        }

        public static object MailRulesCreateRuleFor
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesCreateRuleFor");
            }
        }

        public static object MailRulesDelegate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesDelegate");
            }
        }

        public static object MailRulesDelegateHeading
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesDelegateHeading");
            }
        }

        public static object MailRulesDeleteConditionGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesDeleteConditionGroup");
            }
        }

        public static object MailRulesDescription
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesDescription");
            }
        }

        /// <summary>
        /// Three comparison keys sit close together here and further down. Each is looked up by its
        /// full literal, so they cannot share text without duplicate entries.
        /// </summary>
        public static object MailRulesDoesNotContain
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesDoesNotContain");
            }
        }

        public static object MailRulesEndsWith
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesEndsWith");
            }
        }

        public static object MailRulesEqualTo
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesEqualTo");
            }
        }

        public static object MailRulesGroupAndObject
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesGroupAndObject");
            }
        }

        public static object MailRulesHeading
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesHeading");
            }
        }

        public static object MailRulesInactivate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesInactivate");
            }
        }

        public static object MailRulesInactive
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesInactive");
            }
        }

        public static object MailRulesLeaveInInbox
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesLeaveInInbox");
            }
        }

        public static object MailRulesMessage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesMessage");
            }
        }

        public static object MailRulesMissingName
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesMissingName");
            }
        }

        public static object MailRulesMissingObject
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesMissingObject");
            }
        }

        public static object MailRulesName
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesName");
            }
        }

        /// <summary>
        /// Distinct from MailRulesNoRulesCreated just below. The two keys can carry different texts
        /// and neither falls back to the other.
        /// </summary>
        public static object MailRulesNoMatchingRules
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesNoMatchingRules");
            }
        }

        public static object MailRulesNoRulesCreated
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesNoRulesCreated");
            }
        }

        public static object MailRulesObject
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesObject");
            }
        }

        public static object MailRulesObjectGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesObjectGroup");
            }
        }

        public static object MailRulesOr
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesOr");
            }
        }

        public static object MailRulesRecipientAddress
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesRecipientAddress");
            }
        }

        public static object MailRulesRegisterToDefaultUser
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesRegisterToDefaultUser");
            }
        }

        public static object MailRulesRegToUserHandling
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesRegToUserHandling");
            }
        }

        /// <summary>
        /// Like the other properties, this returns null rather than bracketed text when the
        /// provider has nothing, which differs from Get("MailRulesSaveError").
        /// </summary>
        public static object MailRulesSaveError
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesSaveError");
            }
        }

        public static object MailRulesSenderAddress
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesSenderAddress");
            }
        }

        public static object MailRulesSendReceipt
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesSendReceipt");
            }
        }

        public static object MailRulesStartsWith
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesStartsWith");
            }
        }

        public static object MailRulesSubject
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesSubject");
            }
        }

        public static object MailRulesSupportGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesSupportGroup");
            }
        }

        public static object MailRulesUseTemplate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailRulesUseTemplate");
            }
        }

        /// <summary>
        /// The MailTemplate keys that follow are matched exactly as written, including the singular
        /// and plural forms, which are separate entries.
        /// </summary>
        public static object MailTemplateLanguage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailTemplateLanguage");
            }
        }

        public static object MailTemplates
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailTemplates");
            }
        }

        public static object MailTemplatesInfo
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailTemplatesInfo");
            }
        }

        /// <summary>
        /// The MailTemplateType keys each name one entry. A new type text requires its own key and
        /// property, or a Get call.
        /// </summary>
        public static object MailTemplateTypeCloseTicket
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailTemplateTypeCloseTicket");
            }
        }

        public static object MailTemplateTypeNewTicket
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailTemplateTypeNewTicket");
            }
        }

        public static object MailTemplateTypes
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MailTemplateTypes");
            }
        }

        public static object MaxLength
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MaxLength");
            }
        }

        public static object MeasureDescription
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MeasureDescription");
            }
        }

        public static object MeasureTitle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MeasureTitle");
            }
        }

        /// <summary>
        /// The MsgBodyLbl keys each return one label entry. Any separator between a label and its
        /// value comes from the stored text or the caller.
        /// </summary>
        public static object MsgBodyLblCC
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MsgBodyLblCC");
            }
        }

        public static object MsgBodyLblRecipient
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MsgBodyLblRecipient");
            }
        }

        public static object MsgBodyLblSender
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MsgBodyLblSender");
            }
        }

        public static object MsgBodyLblSent
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MsgBodyLblSent");
            }
        }

        public static object MsgBodyLblSubject
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MsgBodyLblSubject");
            }
        }

        public static object MsgError
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MsgError");
            }
        }

        /// <summary>
        /// MsgErrorTechInfoOff and MsgErrorTechInfoOn are two entries read independently. Choosing
        /// between them is left to the caller.
        /// </summary>
        public static object MsgErrorTechInfoOff
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MsgErrorTechInfoOff");
            }
        }

        public static object MsgErrorTechInfoOn
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "MsgErrorTechInfoOn");
            }
        }

        public static object Name
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Name");
            }
        }

        public static object NewDisclaimer
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "NewDisclaimer");
            }
        }

        public static object NewEmailTemplate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "NewEmailTemplate");
            }
        }

        public static object NewPublicSearchPage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "NewPublicSearchPage");
            }
        }

        public static object News
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "News");
            }
        }

        public static object NewSearch
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "NewSearch");
            }
        }

        public static object NewSLAReminder
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "NewSLAReminder");
            }
        }

        /// <summary>
        /// No and Yes are separate lookups; Yes is read near the end of this region. Each needs its
        /// own entry in every culture that should translate it.
        /// </summary>
        public static object No
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "No");
            }
        }

        public static object NoColor
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "NoColor");
            }
        }

        public static object NoDisclaimersCreated
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "NoDisclaimersCreated");
            }
        }

        public static object NoEmailsSentForApproval
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "NoEmailsSentForApproval");
            }
        }

        /// <summary>
        /// Distinct from NoColor above. Reading None never returns text stored under a longer key.
        /// </summary>
        public static object None
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "None");
            }
        }

        public static object Object
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Object");
            }
        }

        public static object ObjectGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ObjectGroup");
            }
        }

        public static object ObjectGroups
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ObjectGroups");
            }
        }

        public static object ObjectGroupSelectionRequired
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ObjectGroupSelectionRequired");
            }
        }

        /// <summary>
        /// The ObjectPicker keys here and the OrganisationPicker keys further down are separate
        /// families with no shared entries.
        /// </summary>
        public static object ObjectPickerIncludeChildren
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ObjectPickerIncludeChildren");
            }
        }

        public static object ObjectPickerIncludeParents
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ObjectPickerIncludeParents");
            }
        }

        public static object ObjectPickerMatchAnywhere
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ObjectPickerMatchAnywhere");
            }
        }

        public static object ObjectPickerMatchSpecific
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ObjectPickerMatchSpecific");
            }
        }

        public static object ObjectSelectionRequired
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ObjectSelectionRequired");
            }
        }
        
        public static object ObjectStructure
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ObjectStructure");
            }
        }

        /// <summary>
        /// A key whose name reads like a phrase is still one opaque lookup string. The provider
        /// does no word matching on it.
        /// </summary>
        public static object ObjectsWithoutGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ObjectsWithoutGroup");
            }
        }

        public static object Ok
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Ok");
            }
        }

        public static object Open
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Open");
            }
        }

        public static object OpenCalendar
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OpenCalendar");
            }
        }

        public static object OpenHoursInfo
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OpenHoursInfo");
            }
        }

        public static object OpeningHours
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OpeningHours");
            }
        }

        /// <summary>
        /// Organisation, OrganisationGroup, OrganisationGroups and Organisations each read a
        /// distinct key. Pluralisation is never computed here.
        /// </summary>
        public static object Organisation
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Organisation");
            }
        }

        public static object OrganisationGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrganisationGroup");
            }
        }

        public static object OrganisationGroups
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrganisationGroups");
            }
        }

        public static object OrganisationGroupSelectionRequired
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrganisationGroupSelectionRequired");
            }
        }

        public static object OrganisationPickerIncludeChildren
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrganisationPickerIncludeChildren");
            }
        }

        public static object OrganisationPickerIncludeParents
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrganisationPickerIncludeParents");
            }
        }

        public static object Organisations
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Organisations");
            }
        }

        public static object OrganisationSelectionRequired
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrganisationSelectionRequired");
            }
        }

        /// <summary>
        /// OrgOrderByOrderBy and OrgOrderByOrgName are independent entries that parallel the
        /// App-prefixed ordering keys near the top.
        /// </summary>
        public static object OrgOrderByOrderBy
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrgOrderByOrderBy");
            }
        }

        public static object OrgOrderByOrgName
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrgOrderByOrgName");
            }
        }

        public static object OrgStructure
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrgStructure");
            }
        }

        /// <summary>
        /// The OrgTree keys that follow each read one entry. Like the AppTree keys, a missing error
        /// text does not fall back to its non-error counterpart.
        /// </summary>
        public static object OrgTreeAddMainOrganisation
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrgTreeAddMainOrganisation");
            }
        }

        public static object OrgTreeAddSubOrganisation
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrgTreeAddSubOrganisation");
            }
        }

        public static object OrgTreeAddSubOrganisationError
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrgTreeAddSubOrganisationError");
            }
        }

        public static object OrgTreeChangedMessage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrgTreeChangedMessage");
            }
        }

        public static object OrgTreeDescription
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OrgTreeDescription");
            }
        }

        public static object OtherContacts
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "OtherContacts");
            }
        }

        public static object Password
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Password");
            }
        }

        public static object Phone
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Phone");
            }
        }
        
        public static object PhoneOperators
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PhoneOperators");
            }
        }

        public static object Preview
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Preview");
            }
        }

        public static object Print
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Print");
            }
        }

        public static object Priority
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Priority");
            }
        }

        /// <summary>
        /// The PubErrand keys from here to PubErrandRegOnUserInfo are separate lookups. Adding an
        /// option means adding its own key.
        /// </summary>
        public static object PubErrandConfigIDLabel
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandConfigIDLabel");
            }
        }

        public static object PubErrandConfirmDeleteConfig
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandConfirmDeleteConfig");
            }
        }

        public static object PubErrandCreateConfig
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandCreateConfig");
            }
        }
        
        public static object PubErrandHeader
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandHeader");
            }
        }
        
        public static object PubErrandLink
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandLink");
            }
        }
        
        public static object PubErrandNewOrgCreateUnder
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandNewOrgCreateUnder");
            }
        }

        public static object PubErrandRegOnNewUser
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandRegOnNewUser");
            }
        }

        public static object PubErrandRegOnPreselectedObject
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandRegOnPreselectedObject");
            }
        }

        public static object PubErrandRegOnPreselectedUser
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandRegOnPreselectedUser");
            }
        }

        public static object PubErrandRegOnSelectableObjects
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandRegOnSelectableObjects");
            }
        }

        public static object PubErrandRegOnUserInfo
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubErrandRegOnUserInfo");
            }
        }

        /// <summary>
        /// The PubFaq keys that follow are read exactly as written; their shared prefix has no
        /// meaning to the provider.
        /// </summary>
        public static object PubFaqConstructPublicUrlLabel
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubFaqConstructPublicUrlLabel");
            }
        }

        public static object PubFaqCurrentTicketLabel
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubFaqCurrentTicketLabel");
            }
        }

        public static object PubFaqIcon
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubFaqIcon");
            }
        }

        public static object PubFaqSearchPageModeLabel
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubFaqSearchPageModeLabel");
            }
        }

        /// <summary>
        /// PubFaqSearchPageModeSearchForm and PubFaqSearchPageModeSearchResult are two entries.
        /// Neither is derived from PubFaqSearchPageModeLabel.
        /// </summary>
        public static object PubFaqSearchPageModeSearchForm
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubFaqSearchPageModeSearchForm");
            }
        }

        public static object PubFaqSearchPageModeSearchResult
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubFaqSearchPageModeSearchResult");
            }
        }
        
        public static object PubFaqShowButtonToLabel
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubFaqShowButtonToLabel");
            }
        }
        
        public static object PubFaqUseAsQuickSearch
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PubFaqUseAsQuickSearch");
            }
        }

        public static object PublicSearchPage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PublicSearchPage");
            }
        }

        public static object PublicURL
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "PublicURL");
            }
        }

        public static object QuestionsAnswered
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "QuestionsAnswered");
            }
        }

        /// <summary>
        /// Returns the stored object as it is. No time arithmetic or parsing happens here.
        /// </summary>
        public static object RecalcTime
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "RecalcTime");
            }
        }

        public static object Received
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Received");
            }
        }

        public static object RegisteredBy
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "RegisteredBy");
            }
        }

        public static object RegisteredDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "RegisteredDate");
            }
        }

        public static object RegisteredFor
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "RegisteredFor");
            }
        }

        public static object Reset
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Reset");
            }
        }

        /// <summary>
        /// If the stored text holds a format slot, the caller fills it. For example, an entry "{0}
        /// hits" passed through string.Format with 12 yields "12 hits", and this property returns
        /// only the unformatted text.
        /// </summary>
        public static object ResultCountText
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ResultCountText");
            }
        }

        /// <summary>
        /// The key is passed in exactly this spelling and case, so the property name keeps the same
        /// letters to stay aligned with it.
        /// </summary>
        public static object rfvRequieredField
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "rfvRequieredField");
            }
        }

        /// <summary>
        /// Role and the six Role-prefixed keys after it are separate entries. A role without a
        /// matching property has to be read through Get.
        /// </summary>
        public static object Role
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Role");
            }
        }

        public static object RoleAdministrator
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "RoleAdministrator");
            }
        }

        public static object RoleAnonymousUser
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "RoleAnonymousUser");
            }
        }

        public static object RoleErrandOperator
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "RoleErrandOperator");
            }
        }

        public static object RoleOrganisationAdministrator
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "RoleOrganisationAdministrator");
            }
        }

        public static object RoleOrganisationUser
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "RoleOrganisationUser");
            }
        }

        public static object RolePhoneOperator
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "RolePhoneOperator");
            }
        }

        /// <summary>
        /// Save, SaveAndClose and Saved are three lookups. None of them is built from the Save
        /// entry.
        /// </summary>
        public static object Save
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Save");
            }
        }

        public static object SaveAndClose
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SaveAndClose");
            }
        }

        public static object Saved
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Saved");
            }
        }

        public static object Search
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Search");
            }
        }

        public static object SearchOrganisation
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SearchOrganisation");
            }
        }

        public static object SearchResult
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SearchResult");
            }
        }

        public static object SelectedObjectGroups
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SelectedObjectGroups");
            }
        }

        public static object SelectedOrganisationGroups
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SelectedOrganisationGroups");
            }
        }

        public static object SendingNotApproved
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SendingNotApproved");
            }
        }

        public static object Sent
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Sent");
            }
        }

        public static object SetPeriod
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SetPeriod");
            }
        }

        public static object Settings
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Settings");
            }
        }

        public static object ShowAllOrganisations
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ShowAllOrganisations");
            }
        }

        public static object ShowShortSupportHours
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ShowShortSupportHours");
            }
        }

        /// <summary>
        /// The SLA keys run from here to SLAUseExpectedEndDate. A reader of several of these pays
        /// one provider call per property access, with no batching in this class.
        /// </summary>
        public static object SLA
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLA");
            }
        }

        public static object SLAAnswerTicket
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAAnswerTicket");
            }
        }

        public static object SLACloseTicket
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLACloseTicket");
            }
        }

        public static object SLAFirstResponse
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAFirstResponse");
            }
        }

        public static object SLAIconDescription
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAIconDescription");
            }
        }

        public static object SLAIconHeading
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAIconHeading");
            }
        }

        /// <summary>
        /// The prefix and suffix are read by separate properties. Either may exist while the other
        /// is missing, and the caller receives null only for the one that the provider does not
        /// supply.
        /// </summary>
        public static object SLAIconPercentPrefix
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAIconPercentPrefix");
            }
        }

        public static object SLAIconPercentSuffix
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAIconPercentSuffix");
            }
        }

        public static object SLAReminderEdit
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderEdit");
            }
        }

        public static object SLAReminderIconEdit
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderIconEdit");
            }
        }

        /// <summary>
        /// The minutes and percent label keys are independent entries. Neither property converts or
        /// checks numbers.
        /// </summary>
        public static object SLAReminderLblReminderMinutes
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderLblReminderMinutes");
            }
        }

        public static object SLAReminderLblReminderPercent
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderLblReminderPercent");
            }
        }

        public static object SLAReminderMessageInfo
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderMessageInfo");
            }
        }

        public static object SLAReminderMessageMessages
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderMessageMessages");
            }
        }

        public static object SLAReminderMessageNewMessage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderMessageNewMessage");
            }
        }

        public static object SLAReminderMessages
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderMessages");
            }
        }

        public static object SLAReminderMessagesTitle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderMessagesTitle");
            }
        }

        public static object SLAReminderMessageTitle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderMessageTitle");
            }
        }

        public static object SLAReminderNew
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderNew");
            }
        }

        /// <summary>
        /// SLAReminderRbCounterMode and SLAReminderRbIntervalMode are two separate entries with no
        /// default between them.
        /// </summary>
        public static object SLAReminderRbCounterMode
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderRbCounterMode");
            }
        }

        public static object SLAReminderRbIntervalMode
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderRbIntervalMode");
            }
        }

        public static object SLAReminderReceivers
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderReceivers");
            }
        }

        public static object SLAReminderSettings
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderSettings");
            }
        }

        public static object SLARemindersInfo
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLARemindersInfo");
            }
        }

        public static object SLARemindersSearchUsers
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLARemindersSearchUsers");
            }
        }

        /// <summary>
        /// The seven SLAReminderTblHeader keys that follow are each read on their own. A table
        /// needing all of them performs seven lookups.
        /// </summary>
        public static object SLAReminderTblHeaderCount
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderTblHeaderCount");
            }
        }

        public static object SLAReminderTblHeaderDescription
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderTblHeaderDescription");
            }
        }

        public static object SLAReminderTblHeaderIcon
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderTblHeaderIcon");
            }
        }

        public static object SLAReminderTblHeaderInterval
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderTblHeaderInterval");
            }
        }

        public static object SLAReminderTblHeaderMessage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderTblHeaderMessage");
            }
        }

        public static object SLAReminderTblHeaderMode
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderTblHeaderMode");
            }
        }

        public static object SLAReminderTblHeaderPercent
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderTblHeaderPercent");
            }
        }

        /// <summary>
        /// Distinct from SLAReminderMessageTitle and SLAReminderMessagesTitle above, which are
        /// separate keys despite the similar names.
        /// </summary>
        public static object SLAReminderTitle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderTitle");
            }
        }

        public static object SLAReminderType
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderType");
            }
        }

        public static object SLAReminderTypeIcon
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderTypeIcon");
            }
        }

        public static object SLAReminderTypeMessage
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderTypeMessage");
            }
        }

        public static object SLAReminderUsers
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAReminderUsers");
            }
        }

        public static object SLASelectIcon
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLASelectIcon");
            }
        }

        public static object SLAServiceLevel
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAServiceLevel");
            }
        }

        public static object SLATakeTicket
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLATakeTicket");
            }
        }

        public static object SLATicketDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLATicketDate");
            }
        }

        public static object SLATimeLimit
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLATimeLimit");
            }
        }

        /// <summary>
        /// The SLATools keys that follow return raw objects. Any field values shown next to these
        /// labels come from elsewhere.
        /// </summary>
        public static object SLAToolsCustomer
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAToolsCustomer");
            }
        }

        public static object SLAToolsElapsedTimeP
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAToolsElapsedTimeP");
            }
        }

        public static object SLAToolsErrandDesc
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAToolsErrandDesc");
            }
        }

        public static object SLAToolsErrandKey
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAToolsErrandKey");
            }
        }

        public static object SLAToolsErrandLink
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAToolsErrandLink");
            }
        }

        public static object SLAToolsErrandTitle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAToolsErrandTitle");
            }
        }

        public static object SLAToolsLevel
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAToolsLevel");
            }
        }

        public static object SLAToolsLevelEnd
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAToolsLevelEnd");
            }
        }

        public static object SLAToolsRegDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAToolsRegDate");
            }
        }

        public static object SLAToolsRequestFrom
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAToolsRequestFrom");
            }
        }

        public static object SLAUseExpectedEndDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SLAUseExpectedEndDate");
            }
        }

        /// <summary>
        /// Sort keys are plain text entries. The choice between ascending and descending order is
        /// never made here.
        /// </summary>
        public static object SortAscDescType
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SortAscDescType");
            }
        }

        public static object SortAscending
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SortAscending");
            }
        }

        public static object SortDescending
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SortDescending");
            }
        }

        public static object SortOrder
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SortOrder");
            }
        }

        public static object SpecialDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SpecialDate");
            }
        }

        public static object SpecialOpeningDates
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SpecialOpeningDates");
            }
        }

        public static object Status
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Status");
            }
        }

        /// <summary>
        /// The Style keys that follow return label text as stored. They carry no colour or size
        /// values of their own unless the stored entry does.
        /// </summary>
        public static object StyleBackgroundColor
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StyleBackgroundColor");
            }
        }

        public static object StyleButtonColor
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StyleButtonColor");
            }
        }

        public static object StyleFontFamily
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StyleFontFamily");
            }
        }

        public static object StyleFontSize
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StyleFontSize");
            }
        }

        public static object StyleHeight
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StyleHeight");
            }
        }

        public static object StyleMargin
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StyleMargin");
            }
        }

        public static object StyleNoWidth
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StyleNoWidth");
            }
        }

        public static object StylePadding
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StylePadding");
            }
        }

        public static object StyleTemplate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StyleTemplate");
            }
        }

        public static object StyleTextColor
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StyleTextColor");
            }
        }

        public static object StyleWidth
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "StyleWidth");
            }
        }

        public static object Submit
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Submit");
            }
        }

        public static object SupportGroups
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "SupportGroups");
            }
        }

        /// <summary>
        /// The lowercase "tag" keys are passed exactly as written. The properties keep the
        /// lowercase first letter so that name and literal stay identical.
        /// </summary>
        public static object tagEditFaqSearchableFields
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagEditFaqSearchableFields");
            }
        }

        public static object tagEditFaqStyle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagEditFaqStyle");
            }
        }

        public static object tagFaqNoSelectedHeadings
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagFaqNoSelectedHeadings");
            }
        }

        public static object tagFaqSearchDescription
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagFaqSearchDescription");
            }
        }

        public static object tagFaqSearchErrandKey
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagFaqSearchErrandKey");
            }
        }

        public static object tagFaqSearchRegDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagFaqSearchRegDate");
            }
        }

        public static object tagFaqSearchTitle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagFaqSearchTitle");
            }
        }

        /// <summary>
        /// Many tagMail keys come in pairs with a ToolTip twin. The twin is a separate entry, so a
        /// missing tooltip returns the provider's result rather than the label's text.
        /// </summary>
        public static object tagMailApp
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailApp");
            }
        }

        public static object tagMailAppGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailAppGroup");
            }
        }

        public static object tagMailAppGroupToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailAppGroupToolTip");
            }
        }

        public static object tagMailAppToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailAppToolTip");
            }
        }

        public static object tagMailDelimiter
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailDelimiter");
            }
        }

        public static object tagMailExpectedEndDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailExpectedEndDate");
            }
        }

        public static object tagMailExpectedEndDateToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailExpectedEndDateToolTip");
            }
        }

        /// <summary>
        /// The tagMailIf keys that follow each pair with a ToolTip key. Both members of a pair must
        /// exist for both texts to appear.
        /// </summary>
        public static object tagMailIfAppGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailIfAppGroup");
            }
        }

        public static object tagMailIfAppGroupToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailIfAppGroupToolTip");
            }
        }

        public static object tagMailIfExpectedEndDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailIfExpectedEndDate");
            }
        }

        public static object tagMailIfExpectedEndDateToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailIfExpectedEndDateToolTip");
            }
        }

        public static object tagMailIfMeasures
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailIfMeasures");
            }
        }

        public static object tagMailIfMeasuresToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailIfMeasuresToolTip");
            }
        }

        public static object tagMailIfTicketAttachments
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailIfTicketAttachments");
            }
        }

        public static object tagMailIfTicketAttachmentsToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailIfTicketAttachmentsToolTip");
            }
        }

        public static object tagMailIfTicketSendLink
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailIfTicketSendLink");
            }
        }

        public static object tagMailIfTicketSendLinkToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailIfTicketSendLinkToolTip");
            }
        }

        /// <summary>
        /// The tagMailInsert keys are distinct from the plain tagMail keys further down. For
        /// example, tagMailInsertMeasures and tagMailIfMeasures are different entries.
        /// </summary>
        public static object tagMailInsertApp
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertApp");
            }
        }

        public static object tagMailInsertAppGroup
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertAppGroup");
            }
        }

        public static object tagMailInsertAppGroupToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertAppGroupToolTip");
            }
        }

        public static object tagMailInsertAppToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertAppToolTip");
            }
        }

        public static object tagMailInsertExpectedEndDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertExpectedEndDate");
            }
        }

        public static object tagMailInsertExpectedEndDateToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertExpectedEndDateToolTip");
            }
        }

        public static object tagMailInsertMeasures
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertMeasures");
            }
        }

        public static object tagMailInsertMeasuresToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertMeasuresToolTip");
            }
        }

        public static object tagMailInsertTicketAttachments
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertTicketAttachments");
            }
        }

        public static object tagMailInsertTicketAttachmentsToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertTicketAttachmentsToolTip");
            }
        }

        public static object tagMailInsertTicketLink
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertTicketLink");
            }
        }

        public static object tagMailInsertTicketLinkToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertTicketLinkToolTip");
            }
        }

        public static object tagMailInsertUserSignature
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertUserSignature");
            }
        }

        public static object tagMailInsertUserSignatureToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailInsertUserSignatureToolTip");
            }
        }

        public static object tagMailMeasureDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailMeasureDate");
            }
        }

        public static object tagMailMeasureDateToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailMeasureDateToolTip");
            }
        }

        public static object tagMailMeasureDescription
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailMeasureDescription");
            }
        }

        public static object tagMailMeasureDescriptionToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailMeasureDescriptionToolTip");
            }
        }

        /// <summary>
        /// No ToolTip twin is read for this key among these properties. A tooltip for it would have
        /// to come through Get with the full key.
        /// </summary>
        public static object tagMailMeasureHandledBy
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailMeasureHandledBy");
            }
        }

        public static object tagMailMeasureTitle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailMeasureTitle");
            }
        }

        public static object tagMailMeasureTitleToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailMeasureTitleToolTip");
            }
        }

        /// <summary>
        /// A single entry, returned unchanged. Joining it with other tag text is done by the
        /// caller.
        /// </summary>
        public static object tagMailPrefix
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailPrefix");
            }
        }

        public static object tagMailProperties
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailProperties");
            }
        }

        public static object tagMailPropertiesToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailPropertiesToolTip");
            }
        }

        public static object tagMailTicketAttachments
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketAttachments");
            }
        }

        public static object tagMailTicketAttachmentsToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketAttachmentsToolTip");
            }
        }

        public static object tagMailTicketDescription
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketDescription");
            }
        }

        public static object tagMailTicketDescriptionToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketDescriptionToolTip");
            }
        }

        public static object tagMailTicketKey
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketKey");
            }
        }

        public static object tagMailTicketKeyToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketKeyToolTip");
            }
        }

        public static object tagMailTicketLink
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketLink");
            }
        }

        public static object tagMailTicketLinkToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketLinkToolTip");
            }
        }

        public static object tagMailTicketSolution
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketSolution");
            }
        }

        public static object tagMailTicketSolutionToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketSolutionToolTip");
            }
        }

        public static object tagMailTicketTitle
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketTitle");
            }
        }

        public static object tagMailTicketTitleToolTip
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailTicketTitleToolTip");
            }
        }

        /// <summary>
        /// Distinct from tagMailInsertUserSignature and its ToolTip above. No ToolTip twin is read
        /// for this key among these properties.
        /// </summary>
        public static object tagMailUserSignature
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "tagMailUserSignature");
            }
        }

        public static object TemplateTicket
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "TemplateTicket");
            }
        }

        public static object TicketOperators
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "TicketOperators");
            }
        }

        /// <summary>
        /// A two-letter key read like the rest. It is matched whole, so entries under longer keys
        /// such as ToDate are never returned here.
        /// </summary>
        public static object To
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "To");
            }
        }

        public static object ToDate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ToDate");
            }
        }

        public static object Today
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Today");
            }
        }

        public static object Transparent
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Transparent");
            }
        }

        /// <summary>
        /// The key starts with a lowercase prefix and is passed exactly as written.
        /// </summary>
        public static object txtEnterName
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "txtEnterName");
            }
        }

        public static object UncheckAll
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "UncheckAll");
            }
        }

        public static object Undo
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Undo");
            }
        }

        public static object Url
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Url");
            }
        }

        public static object UseAsDefaultTemplate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "UseAsDefaultTemplate");
            }
        }

        /// <summary>
        /// UseAsDefaultTemplate and UsedAsDefaultTemplate differ by one letter but are two separate
        /// entries, each needing its own text.
        /// </summary>
        public static object UsedAsDefaultTemplate
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "UsedAsDefaultTemplate");
            }
        }

        public static object User
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "User");
            }
        }

        public static object WaitingForApproval
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "WaitingForApproval");
            }
        }

        /// <summary>
        /// The returned object is whatever the provider holds for this key under the current UI
        /// culture, with resource fallback applied before a null result is possible.
        /// </summary>
        public static object WelcomePageNotDefined
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "WelcomePageNotDefined");
            }
        }

        public static object ViewTicket
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "ViewTicket");
            }
        }
        
        /// <summary>
        /// The last property in the region. Like No above, it performs one lookup with no fallback
        /// text, so callers needing a guaranteed string should use Get("Yes").
        /// </summary>
        public static object Yes
        {
            get
            {
                return HttpContext.GetGlobalResourceObject("Glossary", "Yes");
            }
        }
        #endregion
    }
}

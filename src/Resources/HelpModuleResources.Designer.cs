namespace Resources
{
	using System.Web;
	using Rentara.Repository;


	public sealed class HDPublicErrands
	{
		public static string Get(string resourceName)
		{
			string resultObj = HttpContext.GetGlobalResourceObject("HDPublicErrands", resourceName) as string;
			return (resultObj == null ? string.Format("[HDPublicErrands.{0}]", resourceName) : resultObj);
		}

		public static string Get(string resourceName, string defaultValue)
		{
			string resultObj = HttpContext.GetGlobalResourceObject("HDPublicErrands", resourceName) as string;
			if (resultObj == null && !string.IsNullOrEmpty(defaultValue)) {
				NBResourceRepository.Current.SetResource("HDPublicErrands", resourceName, "", defaultValue); 
				resultObj = defaultValue; }
			return (resultObj == null ? string.Format("[HDPublicErrands.{0}]", resourceName) : resultObj);
		}

		public static object CloseWindowButton
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "CloseWindowButton");
			}
		}

		public static object EmailAddress
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "EmailAddress");
			}
		}

		public static object ErrandDescription
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "ErrandDescription");
			}
		}

		public static object ErrandTitle
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "ErrandTitle");
			}
		}

		public static object ErrorUserOfIdNotFoundFormatString
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "ErrorUserOfIdNotFoundFormatString");
			}
		}

		public static object FirstName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "FirstName");
			}
		}

		public static object LastName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "LastName");
			}
		}

		public static object Loading
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "Loading");
			}
		}

		public static object MsgTicketCreatedFormatString
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "MsgTicketCreatedFormatString");
			}
		}

		public static object NoneSelectedIndicator
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "NoneSelectedIndicator");
			}
		}

		public static object Object
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "Object");
			}
		}

		public static object Organization
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "Organization");
			}
		}

		public static object Phone
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "Phone");
			}
		}

		public static object RegisterAnotherErrandButton
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "RegisterAnotherErrandButton");
			}
		}

		public static object ResetButton
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "ResetButton");
			}
		}

		public static object SendButton
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "SendButton");
			}
		}

		public static object WrongEmailAddress
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDPublicErrands", "WrongEmailAddress");
			}
		}
	}


	public sealed class HDSR
	{
		public static string Get(string resourceName)
		{
			string resultObj = HttpContext.GetGlobalResourceObject("HDSR", resourceName) as string;
			return (resultObj == null ? string.Format("[HDSR.{0}]", resourceName) : resultObj);
		}

		public static string Get(string resourceName, string defaultValue)
		{
			string resultObj = HttpContext.GetGlobalResourceObject("HDSR", resourceName) as string;
			if (resultObj == null && !string.IsNullOrEmpty(defaultValue)) {
				NBResourceRepository.Current.SetResource("HDSR", resourceName, "", defaultValue); 
				resultObj = defaultValue; }
			return (resultObj == null ? string.Format("[HDSR.{0}]", resourceName) : resultObj);
		}

		public static object AccountUserName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "AccountUserName");
			}
		}

		public static object ActivateSchedule
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ActivateSchedule");
			}
		}

		public static object ActivateThisRule
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ActivateThisRule");
			}
		}

		public static object AdminAvailableSurveys
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "AdminAvailableSurveys");
			}
		}

		public static object AdministrationApiSettingsHeader
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "AdministrationApiSettingsHeader");
			}
		}

		public static object AdministrationHeader
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "AdministrationHeader");
			}
		}

		public static object AdminSurveyCategoryInfo
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "AdminSurveyCategoryInfo");
			}
		}

		public static object AllSurveysAreAvailable
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "AllSurveysAreAvailable");
			}
		}

		public static object CompulsoryFields
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "CompulsoryFields");
			}
		}

		public static object ConfirmDeleteRule
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ConfirmDeleteRule");
			}
		}

		public static object ConfirmExecRule
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ConfirmExecRule");
			}
		}

		public static object ConfirmExecRuleErrors
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ConfirmExecRuleErrors");
			}
		}

		public static object CopyOfFormatString
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "CopyOfFormatString");
			}
		}

		public static object DateIntervalActiveAnd
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "DateIntervalActiveAnd");
			}
		}

		public static object DateIntervalActiveBetween
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "DateIntervalActiveBetween");
			}
		}

		public static object DateIntervalActiveFrom
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "DateIntervalActiveFrom");
			}
		}

		public static object DateIntervalActiveTo
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "DateIntervalActiveTo");
			}
		}

		public static object DaysAfterTicketGotStatus
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "DaysAfterTicketGotStatus");
			}
		}

		public static object ExecRule
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ExecRule");
			}
		}

		public static object ExecRuleErrorsOnly
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ExecRuleErrorsOnly");
			}
		}

		public static object ExecRules
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ExecRules");
			}
		}

		public static object HDSourceFieldHeader
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "HDSourceFieldHeader");
			}
		}

		public static object HeaderSurveyName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "HeaderSurveyName");
			}
		}

		public static object HeaderSurveyPubFrom
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "HeaderSurveyPubFrom");
			}
		}

		public static object HeaderSurveyPubTo
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "HeaderSurveyPubTo");
			}
		}

		public static object HeaderSurveys
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "HeaderSurveys");
			}
		}

		public static object HeaderSurveyStatus
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "HeaderSurveyStatus");
			}
		}

		public static object IncludeTicketsOfStatus
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "IncludeTicketsOfStatus");
			}
		}

		public static object LoadTickets
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "LoadTickets");
			}
		}

		public static object MatchFieldEmail
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchFieldEmail");
			}
		}

		public static object MatchFieldFirstName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchFieldFirstName");
			}
		}

		public static object MatchFieldLastName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchFieldLastName");
			}
		}

		public static object MatchFieldOrganization
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchFieldOrganization");
			}
		}

		public static object MatchFieldPhone
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchFieldPhone");
			}
		}

		public static object MatchFields
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchFields");
			}
		}

		public static object MatchTickets
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchTickets");
			}
		}

		public static object MatchTypeApplication
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchTypeApplication");
			}
		}

		public static object MatchTypeApplicationGroup
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchTypeApplicationGroup");
			}
		}

		public static object MatchTypeOrganisation
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchTypeOrganisation");
			}
		}

		public static object MatchTypeOrganisationGroup
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "MatchTypeOrganisationGroup");
			}
		}

		public static object ModifyApiSettings
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ModifyApiSettings");
			}
		}

		public static object NewOneTimeRule
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "NewOneTimeRule");
			}
		}

		public static object NewRecurringRule
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "NewRecurringRule");
			}
		}

		public static object NextOccasionPrefix
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "NextOccasionPrefix");
			}
		}

		public static object NoConditionInfo
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "NoConditionInfo");
			}
		}

		public static object NoRules
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "NoRules");
			}
		}

		public static object NoSurveys
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "NoSurveys");
			}
		}

		public static object ObjectPickerIncludeChildren
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ObjectPickerIncludeChildren");
			}
		}

		public static object ObjectPickerIncludeParents
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ObjectPickerIncludeParents");
			}
		}

		public static object ObjectPickerMatchAnywhere
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ObjectPickerMatchAnywhere");
			}
		}

		public static object ObjectPickerMatchSpecific
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ObjectPickerMatchSpecific");
			}
		}

		public static object OneTimeRule
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "OneTimeRule");
			}
		}

		public static object OneTimeRulesDescription
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "OneTimeRulesDescription");
			}
		}

		public static object OneTimeRulesHeader
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "OneTimeRulesHeader");
			}
		}

		public static object RecurringRule
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RecurringRule");
			}
		}

		public static object RecurringRulesDescription
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RecurringRulesDescription");
			}
		}

		public static object RecurringRulesHeader
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RecurringRulesHeader");
			}
		}

		public static object ResetNextOccasionFromNow
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ResetNextOccasionFromNow");
			}
		}

		public static object ResponseRatePerOrganisation
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ResponseRatePerOrganisation");
			}
		}

		public static object ResponseRatePerTicket
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ResponseRatePerTicket");
			}
		}

		public static object ResponseRatePerUser
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "ResponseRatePerUser");
			}
		}

		public static object RuleIsActiveHeader
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RuleIsActiveHeader");
			}
		}

		public static object RuleIsInactiveHeader
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RuleIsInactiveHeader");
			}
		}

		public static object RuleMustHaveValue
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RuleMustHaveValue");
			}
		}

		public static object RuleName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RuleName");
			}
		}

		public static object RuleStatus_Active
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RuleStatus_Active");
			}
		}

		public static object RuleStatus_Completed
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RuleStatus_Completed");
			}
		}

		public static object RuleStatus_Inactive
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RuleStatus_Inactive");
			}
		}

		public static object RuleStatus_Pending
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RuleStatus_Pending");
			}
		}

		public static object RunEvery
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RunEvery");
			}
		}

		public static object RunEveryUnitDays
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RunEveryUnitDays");
			}
		}

		public static object RunEveryUnitHours
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RunEveryUnitHours");
			}
		}

		public static object RunEveryUnitMinutes
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "RunEveryUnitMinutes");
			}
		}

		public static object SaveApiSettings
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SaveApiSettings");
			}
		}

		public static object SaveRulePriority
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SaveRulePriority");
			}
		}

		public static object SaveSettings
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SaveSettings");
			}
		}

		public static object Schedule
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "Schedule");
			}
		}

		public static object SourceFieldNone
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SourceFieldNone");
			}
		}

		public static object SourceFieldTicketNumber
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SourceFieldTicketNumber");
			}
		}

		public static object SourceFieldTicketObjectName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SourceFieldTicketObjectName");
			}
		}

		public static object SourceFieldTicketTitle
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SourceFieldTicketTitle");
			}
		}

		public static object SourceFieldUserCellPhone
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SourceFieldUserCellPhone");
			}
		}

		public static object SourceFieldUserCompanyName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SourceFieldUserCompanyName");
			}
		}

		public static object SourceFieldUserEmail
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SourceFieldUserEmail");
			}
		}

		public static object SourceFieldUserFirstName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SourceFieldUserFirstName");
			}
		}

		public static object SourceFieldUserLastName
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SourceFieldUserLastName");
			}
		}

		public static object SourceFieldUserPhone
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SourceFieldUserPhone");
			}
		}

		public static object SRRespondentTransferError
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SRRespondentTransferError");
			}
		}

		public static object SRTargetFieldHeader
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SRTargetFieldHeader");
			}
		}

		public static object StatusConnected
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "StatusConnected");
			}
		}

		public static object StatusDisconnected
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "StatusDisconnected");
			}
		}

		public static object Survey
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "Survey");
			}
		}

		public static object SurveyCategories
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SurveyCategories");
			}
		}

		public static object SurveyStatus
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SurveyStatus");
			}
		}

		public static object SurveyStatus_Active
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SurveyStatus_Active");
			}
		}

		public static object SurveyStatus_Archived
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SurveyStatus_Archived");
			}
		}

		public static object SurveyStatus_Completed
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SurveyStatus_Completed");
			}
		}

		public static object SurveyStatus_Construction
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SurveyStatus_Construction");
			}
		}

		public static object SurveyStatus_Deleted
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SurveyStatus_Deleted");
			}
		}

		public static object SurveyStatus_PendingPublishing
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "SurveyStatus_PendingPublishing");
			}
		}

		public static object TabAdministration
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "TabAdministration");
			}
		}

		public static object TabOneTime
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "TabOneTime");
			}
		}

		public static object TabRecurring
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "TabRecurring");
			}
		}

		public static object TabRules
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "TabRules");
			}
		}

		public static object TransferTime
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "TransferTime");
			}
		}

		public static object TransferUsersBetweenDates
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "TransferUsersBetweenDates");
			}
		}

		public static object UserFieldMatchGeneralSetting
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "UserFieldMatchGeneralSetting");
			}
		}

		public static object UserFieldMatchRuleSpecSetting
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("HDSR", "UserFieldMatchRuleSpecSetting");
			}
		}
	}


	public sealed class Inbox
	{
		public static string Get(string resourceName)
		{
			string resultObj = HttpContext.GetGlobalResourceObject("Inbox", resourceName) as string;
			return (resultObj == null ? string.Format("[Inbox.{0}]", resourceName) : resultObj);
		}

		public static string Get(string resourceName, string defaultValue)
		{
			string resultObj = HttpContext.GetGlobalResourceObject("Inbox", resourceName) as string;
			if (resultObj == null && !string.IsNullOrEmpty(defaultValue)) {
				NBResourceRepository.Current.SetResource("Inbox", resourceName, "", defaultValue); 
				resultObj = defaultValue; }
			return (resultObj == null ? string.Format("[Inbox.{0}]", resourceName) : resultObj);
		}

		public static object GridBoundColumnResource1HeaderText
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "GridBoundColumnResource1HeaderText");
			}
		}

		public static object GridBoundColumnResource2HeaderText
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "GridBoundColumnResource2HeaderText");
			}
		}

		public static object GridTemplateColumnResource1HeaderText
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "GridTemplateColumnResource1HeaderText");
			}
		}

		public static object GridTemplateColumnResource2HeaderText
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "GridTemplateColumnResource2HeaderText");
			}
		}

		public static object GridTemplateColumnResource3HeaderText
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "GridTemplateColumnResource3HeaderText");
			}
		}

		public static object ltlErrandsResource1
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "ltlErrandsResource1");
			}
		}

		public static object ltlIncomingResource1
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "ltlIncomingResource1");
			}
		}

		public static object ltlSentForApprovalResource1
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "ltlSentForApprovalResource1");
			}
		}

		public static object rgMailListResource1NoNewMessages
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "rgMailListResource1NoNewMessages");
			}
		}

		public static object rgMailListResource1SortedAscToolTip
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "rgMailListResource1SortedAscToolTip");
			}
		}

		public static object rgMailListResource1SortedDescToolTip
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "rgMailListResource1SortedDescToolTip");
			}
		}

		public static object rgMailListResource1SortToolTip
		{
			get
			{
				return HttpContext.GetGlobalResourceObject("Inbox", "rgMailListResource1SortToolTip");
			}
		}
	}
}

/*
 * Static route table grouped by controller into nested classes. Each group holds a ControllerName
 * constant, usually one constant per action path, and static readonly WebRouteDefinition fields
 * that pair an HTTP method with that controller and action. These fields are built once when their
 * nested class is initialised. The strings are const, so their values are copied into every
 * assembly that uses them, and changing one means rebuilding those callers too.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Routes
{
	/// <summary>
	/// Contains only nested route groups, so no instance of this class is needed to reach any
	/// route.
	/// </summary>
	public class SynchServiceRoutes
	{
		public SynchServiceRoutes()
		{
		}

		/// <summary>
		/// GetBatchIds and ConfirmBatchReceived both hold "Batch" under "api", so the two routes
		/// differ only by method: GET for the ids and POST for the confirmation.
		/// </summary>
		public class Batch
		{
			/// <summary>
			/// Batch, Registration, TaskStatus and TaskTemplateSteps all use "api" as
			/// ControllerName, so only their action strings keep their paths apart.
			/// </summary>
			public const string ControllerName = "api";
			public const string GetBatchIds = "Batch";
			public const string ConfirmBatchReceived = "Batch";

			/// <summary>
			/// These two fields are built from different constants that have equal text, so
			/// changing only one constant moves its route onto a separate path.
			/// </summary>
			public static readonly WebRouteDefinition GetBatchIdsRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{GetBatchIds}");
			public static readonly WebRouteDefinition ConfirmBatchReceivedRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{ConfirmBatchReceived}");
		}

		/// <summary>
		/// Both checksum routes are POSTs under api/cloud.
		/// </summary>
		public class Cloud
		{
			public const string ControllerName = "api/cloud";

			/// <summary>
			/// Each action string here matches its constant name, so the path segment reads the
			/// same as the field it feeds.
			/// </summary>
			public const string CloudCheckSumBreadcrumb = "CloudCheckSumBreadcrumb";
			public const string CloudCheckSum = "CloudCheckSum";

			public static readonly WebRouteDefinition CloudCheckSumBreadcrumbRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{CloudCheckSumBreadcrumb}");
			public static readonly WebRouteDefinition CloudCheckSumRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{CloudCheckSum}");
		}

		/// <summary>
		/// Two GET routes read customers and one POST inserts. Like Batch and Cloud, this class is
		/// not static, though it holds only const and static members.
		/// </summary>
		public class Customer
		{
			public const string ControllerName = "api/customer";
			public const string GetCustomersForUser = "GetCustomersForUser";
			public const string GetCustomersForUserModAfterLastSynch = "GetCustomersForUserModAfterLastSynch";
			public const string InsertCustomer = "InsertCustomer";

			public static readonly WebRouteDefinition GetCustomersForUserRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{GetCustomersForUser}");
			public static readonly WebRouteDefinition GetCustomersForUserModAfterLastSynchRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{GetCustomersForUserModAfterLastSynch}");
			public static readonly WebRouteDefinition InsertCustomerRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{InsertCustomer}");
		}

		/// <summary>
		/// Every route in this group is a GET under api/entitylist, one per entity name plus
		/// GetEntityListByBatch.
		/// </summary>
		public static class EntityList
		{
			public const string ControllerName = "api/entitylist";
			public const string GetEntityListByBatch = "GetEntityListByBatch";
			public const string ContactCustomer = "ContactCustomer";
			public const string Customer = "Customer";
			public const string Product = "Product";
			public const string SalesOrder = "SalesOrder";
			public const string Task = "Task";
			public const string TaskStep = "TaskStep";

			/// <summary>
			/// GetEntityListByBatch is the only action here that is not named after a single
			/// entity.
			/// </summary>
			public static readonly WebRouteDefinition GetEntityListByBatchRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{GetEntityListByBatch}");
			public static readonly WebRouteDefinition ContactCustomerRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{ContactCustomer}");
			/// <summary>
			/// Inside this class, Customer means the string constant above, which hides the sibling
			/// Customer route group of the same name.
			/// </summary>
			public static readonly WebRouteDefinition CustomerRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{Customer}");
			public static readonly WebRouteDefinition ProductRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{Product}");
			public static readonly WebRouteDefinition SalesOrderRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{SalesOrder}");
			/// <summary>
			/// Task here is the constant above, not System.Threading.Tasks.Task, because the member
			/// name hides the type inside this class.
			/// </summary>
			public static readonly WebRouteDefinition TaskRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{Task}");
			/// <summary>
			/// TaskStep has the same action text as the POST route Tasks.TaskStepRoute, but it sits
			/// under a different controller and is a GET.
			/// </summary>
			public static readonly WebRouteDefinition TaskStepRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{TaskStep}");
		}

		/// <summary>
		/// No action constant exists here. An empty action string is passed, so only the controller
		/// name identifies this POST route.
		/// </summary>
		public static class LogError
		{
			public const string ControllerName = "api/logerror";

			public static readonly WebRouteDefinition PostLogErrorRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, "");
		}

		/// <summary>
		/// Both metadata routes use POST under api/metadata.
		/// </summary>
		public static class MetaData
		{
			public const string ControllerName = "api/metadata";
			public const string CheckMetadataRequired = "CheckMetadataRequired";
			public const string MetadataReceived = "MetadataReceived";

			public static readonly WebRouteDefinition CheckMetadataRequiredRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{CheckMetadataRequired}");
			public static readonly WebRouteDefinition MetadataReceivedRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{MetadataReceived}");
		}

		/// <summary>
		/// The methods are mixed: MobileMessageResponseTypes and MobileMessages are GETs, while the
		/// response, insert and two confirmation routes are POSTs.
		/// </summary>
		public static class MobileMessage
		{
			public const string ControllerName = "api/mobilemessage";
			public const string MessageResponse = "MessageResponse";
			public const string InsertMobileMessage = "InsertMobileMessage";
			public const string MobileMessageResponseTypes = "MobileMessageResponseTypes";
			public const string MobileMessages = "MobileMessages";
			public const string ConfirmMessageReceived = "ConfirmMessageReceived";
			public const string ConfirmMessageOpened = "ConfirmMessageOpened";

			public static readonly WebRouteDefinition MessageResponseRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{MessageResponse}");
			public static readonly WebRouteDefinition InsertMobileMessageRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{InsertMobileMessage}");
			public static readonly WebRouteDefinition MobileMessageResponseTypesRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{MobileMessageResponseTypes}");
			public static readonly WebRouteDefinition MobileMessagesRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{MobileMessages}");
			public static readonly WebRouteDefinition ConfirmMessageReceivedRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{ConfirmMessageReceived}");
			public static readonly WebRouteDefinition ConfirmMessageOpenedRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{ConfirmMessageOpened}");
		}

		/// <summary>
		/// DeleteRegistrationId and SaveRegistrationId share the text "Registration" under "api",
		/// so DELETE and POST act on one path and only the method separates them.
		/// </summary>
		public static class Registration
		{
			public const string ControllerName = "api";
			public const string DeleteRegistrationId = "Registration";
			public const string SaveRegistrationId = "Registration";

			public static readonly WebRouteDefinition DeleteRegistrationIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Delete, ControllerName, $"{DeleteRegistrationId}");
			public static readonly WebRouteDefinition SaveRegistrationIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{SaveRegistrationId}");
		}

		/// <summary>
		/// GetRoute is a GET and ConfirmRouteRetrieved a POST, both under api/routes. The field
		/// GetRouteRoute is the definition built from the GetRoute constant.
		/// </summary>
		public static class Routes
		{
			public const string ControllerName = "api/routes";
			public const string GetRoute = "GetRoute";
			public const string ConfirmRouteRetrieved = "ConfirmRouteRetrieved";

			public static readonly WebRouteDefinition GetRouteRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{GetRoute}");
			public static readonly WebRouteDefinition ConfirmRouteRetrievedRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{ConfirmRouteRetrieved}");
		}

		/// <summary>
		/// Both routes under api/sync use POST. SynchChecksum and SynchCheckSumText differ in
		/// letter case as well as suffix, so reading the constants avoids mistyping the paths.
		/// </summary>
		public static class Synch
		{
			public const string ControllerName = "api/sync";
			public const string SynchChecksum = "SynchChecksum";
			public const string SynchCheckSumText = "SynchCheckSumText";

			public static readonly WebRouteDefinition SynchChecksumRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{SynchChecksum}");
			public static readonly WebRouteDefinition SynchCheckSumTextRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{SynchCheckSumText}");
		}

		/// <summary>
		/// Two GET routes read tasks by task id or by user id. The other five, including accept,
		/// decline, step and completion, are POSTs.
		/// </summary>
		public static class Tasks
		{
			public const string ControllerName = "api/tasks";
			public const string TaskByTaskId = "TaskByTaskId";
			public const string TasksByUserId = "TasksByUserId";
			public const string TaskInsertWithDescription = "TaskInsertWithDescription";
			public const string TaskAccept = "TaskAccept";
			public const string TaskDecline = "TaskDecline";
			public const string TaskStep = "TaskStep";
			public const string CompleteTask = "CompleteTask";

			public static readonly WebRouteDefinition TaskByTaskIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{TaskByTaskId}");
			public static readonly WebRouteDefinition TasksByUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{TasksByUserId}");
			public static readonly WebRouteDefinition TaskInsertWithDescriptionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{TaskInsertWithDescription}");
			public static readonly WebRouteDefinition TaskAcceptRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{TaskAccept}");
			public static readonly WebRouteDefinition TaskDeclineRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{TaskDecline}");
			public static readonly WebRouteDefinition TaskStepRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{TaskStep}");
			public static readonly WebRouteDefinition CompleteTaskRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{CompleteTask}");
		}

		/// <summary>
		/// The controller here is only "api", so each action string supplies the rest of the path.
		/// "TaskStatus" is used as it stands, while "taskstatus/InsertTaskStatus" carries an extra
		/// segment of its own.
		/// </summary>
		public static class TaskStatus
		{
			public const string ControllerName = "api";
			/// <summary>
			/// The constant is named TaskStatusName because C# does not allow a member to share the
			/// name of its enclosing class.
			/// </summary>
			public const string TaskStatusName = "TaskStatus";
			public const string InsertTaskStatus = "taskstatus/InsertTaskStatus";

			public static readonly WebRouteDefinition TaskStatusRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{TaskStatusName}");
			public static readonly WebRouteDefinition InsertTaskStatusRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{InsertTaskStatus}");
		}

		/// <summary>
		/// All four template routes are GETs under api/tasktemplate.
		/// </summary>
		public static class TaskTemplate
		{
			public const string ControllerName = "api/tasktemplate";

			public const string TaskTemplates = "TaskTemplates";
			public const string TaskStepTypes = "TaskStepTypes";
			public const string TaskStepTypeValues = "TaskStepTypeValues";
			public const string TaskStepTypeCount = "TaskStepTypeCount";

			/// <summary>
			/// TaskTemplates is the only route in this group that is not about step types.
			/// </summary>
			public static readonly WebRouteDefinition TaskTemplatesRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{TaskTemplates}");
			/// <summary>
			/// This route is built from the TaskStepTypes constant.
			/// </summary>
			public static readonly WebRouteDefinition TaskStepTypesRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{TaskStepTypes}");
			public static readonly WebRouteDefinition TaskStepTypeValuesRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{TaskStepTypeValues}");
			public static readonly WebRouteDefinition TaskStepTypeCountRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{TaskStepTypeCount}");
		}

		/// <summary>
		/// One GET reads step conditions and one POST serves both insert and update.
		/// </summary>
		public static class TaskTemplateStepConditions
		{
			public const string ControllerName = "api/tasktemplatestepconditions";

			public const string GetTaskTemplateStepConditions = "GetTaskTemplateStepConditions";
			public const string InsertOrUpdateTaskStepCondition = "InsertOrUpdateTaskStepCondition";

			public static readonly WebRouteDefinition GetTaskTemplateStepConditionsRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{GetTaskTemplateStepConditions}");
			/// <summary>
			/// A single action covers insert and update, so this group holds no separate insert or
			/// update route.
			/// </summary>
			public static readonly WebRouteDefinition InsertOrUpdateTaskStepConditionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, $"{InsertOrUpdateTaskStepCondition}");
		}

		/// <summary>
		/// Like TaskStatus, this group sits directly under "api", and its constant is named
		/// TaskTemplateStepsName because it may not share the class name.
		/// </summary>
		public static class TaskTemplateSteps
		{
			public const string ControllerName = "api";
			public const string TaskTemplateStepsName = "TaskTemplateSteps";
			public static readonly WebRouteDefinition TaskTemplateStepsRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, $"{TaskTemplateStepsName}");
		}

		/// <summary>
		/// GET is used for the four lookups: the three user-details routes and GetUserSettings.
		/// POST is used for the other six routes.
		/// </summary>
		public static class Users
		{
			public const string ControllerName = "api/users";
			public const string DeactivateUser = "DeactivateUser";
			public const string DeactivateUserExt = "DeactivateUserExt";
			public const string ActivateUser = "ActivateUser";
			public const string GetUserDetailsByMobileToken = "GetUserDetailsByMobileToken";
			public const string GetUserDetailsByUserId = "GetUserDetailsByUserId";
			public const string GetUserDetailsByWorkerId = "GetUserDetailsByWorkerId";
			public const string InsertUserLocation = "InsertUserLocation";
			public const string GetUserSettings = "GetUserSettings";
			public const string UpdateUserTaskListFilter = "UpdateUserTaskListFilter";
			public const string CheckCredentialsNoLogin = "CheckCredentialsNoLogin";

			/// <summary>
			/// These routes pass the constants straight in rather than through $"{...}".
			/// Interpolating a single string gives that same string, so the resulting paths are
			/// identical.
			/// </summary>
			public static readonly WebRouteDefinition DeactivateUserRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, DeactivateUser);
			public static readonly WebRouteDefinition DeactivateUserExtRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, DeactivateUserExt);
			public static readonly WebRouteDefinition ActivateUserRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, ActivateUser);
			public static readonly WebRouteDefinition GetUserDetailsByMobileTokenRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetUserDetailsByMobileToken);
			public static readonly WebRouteDefinition GetUserDetailsByUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetUserDetailsByUserId);
			public static readonly WebRouteDefinition GetUserDetailsByWorkerIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetUserDetailsByWorkerId);
			public static readonly WebRouteDefinition InsertUserLocationRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, InsertUserLocation);
			public static readonly WebRouteDefinition GetUserSettingsRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetUserSettings);
			public static readonly WebRouteDefinition UpdateUserTaskListFilterRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, UpdateUserTaskListFilter);
			public static readonly WebRouteDefinition CheckCredentialsNoLoginRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, CheckCredentialsNoLogin);
		}
	}
}

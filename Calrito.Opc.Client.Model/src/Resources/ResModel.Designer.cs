namespace Calrito.Opc.Client.Model.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResModel {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResModel() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Calrito.Opc.Client.Model.Resources.ResModel", typeof(ResModel).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string EmptySelectClauseFilterTxt {
            get {
                return ResourceManager.GetString("EmptySelectClauseFilterTxt", resourceCulture);
            }
        }
        internal static string ErrorValidationTxt {
            get {
                return ResourceManager.GetString("ErrorValidationTxt", resourceCulture);
            }
        }
        internal static string FalseValueTxt {
            get {
                return ResourceManager.GetString("FalseValueTxt", resourceCulture);
            }
        }
        internal static string LogFilePathEmpty {
            get {
                return ResourceManager.GetString("LogFilePathEmpty", resourceCulture);
            }
        }
        internal static string MaxDisplayedArraySizeExceededTlt {
            get {
                return ResourceManager.GetString("MaxDisplayedArraySizeExceededTlt", resourceCulture);
            }
        }
        internal static string MethodIDInvalidMsg {
            get {
                return ResourceManager.GetString("MethodIDInvalidMsg", resourceCulture);
            }
        }
        internal static string MonitoredItemPropertiesTxt1 {
            get {
                return ResourceManager.GetString("MonitoredItemPropertiesTxt1", resourceCulture);
            }
        }
        internal static string MonitoredItemResultDisabledTxt {
            get {
                return ResourceManager.GetString("MonitoredItemResultDisabledTxt", resourceCulture);
            }
        }
        internal static string MonitoredItemResultDisconnectedTxt {
            get {
                return ResourceManager.GetString("MonitoredItemResultDisconnectedTxt", resourceCulture);
            }
        }
        internal static string MonitoredItemResultReportingTxt {
            get {
                return ResourceManager.GetString("MonitoredItemResultReportingTxt", resourceCulture);
            }
        }
        internal static string MonitoredItemResultSamplingTxt {
            get {
                return ResourceManager.GetString("MonitoredItemResultSamplingTxt", resourceCulture);
            }
        }
        internal static string NodeIdInvalidMsg {
            get {
                return ResourceManager.GetString("NodeIdInvalidMsg", resourceCulture);
            }
        }
        internal static string ObjectIdInvalidMsg {
            get {
                return ResourceManager.GetString("ObjectIdInvalidMsg", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelAttributes {
            get {
                return ResourceManager.GetString("PropertyGroupLabelAttributes", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelGeneral {
            get {
                return ResourceManager.GetString("PropertyGroupLabelGeneral", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelMethod {
            get {
                return ResourceManager.GetString("PropertyGroupLabelMethod", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelName {
            get {
                return ResourceManager.GetString("PropertyGroupLabelName", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelObject {
            get {
                return ResourceManager.GetString("PropertyGroupLabelObject", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelObjectType {
            get {
                return ResourceManager.GetString("PropertyGroupLabelObjectType", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelOther {
            get {
                return ResourceManager.GetString("PropertyGroupLabelOther", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelReferenceType {
            get {
                return ResourceManager.GetString("PropertyGroupLabelReferenceType", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelVariable {
            get {
                return ResourceManager.GetString("PropertyGroupLabelVariable", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelVariableType {
            get {
                return ResourceManager.GetString("PropertyGroupLabelVariableType", resourceCulture);
            }
        }
        internal static string PropertyGroupLabelViewNode {
            get {
                return ResourceManager.GetString("PropertyGroupLabelViewNode", resourceCulture);
            }
        }
        internal static string PropertyItemDescAccessLevel {
            get {
                return ResourceManager.GetString("PropertyItemDescAccessLevel", resourceCulture);
            }
        }
        internal static string PropertyItemDescArrayDimensions {
            get {
                return ResourceManager.GetString("PropertyItemDescArrayDimensions", resourceCulture);
            }
        }
        internal static string PropertyItemDescBrowseName {
            get {
                return ResourceManager.GetString("PropertyItemDescBrowseName", resourceCulture);
            }
        }
        internal static string PropertyItemDescContainsNoLoops {
            get {
                return ResourceManager.GetString("PropertyItemDescContainsNoLoops", resourceCulture);
            }
        }
        internal static string PropertyItemDescDataType {
            get {
                return ResourceManager.GetString("PropertyItemDescDataType", resourceCulture);
            }
        }
        internal static string PropertyItemDescDataTypeId {
            get {
                return ResourceManager.GetString("PropertyItemDescDataTypeId", resourceCulture);
            }
        }
        internal static string PropertyItemDescDescription {
            get {
                return ResourceManager.GetString("PropertyItemDescDescription", resourceCulture);
            }
        }
        internal static string PropertyItemDescDisplayName {
            get {
                return ResourceManager.GetString("PropertyItemDescDisplayName", resourceCulture);
            }
        }
        internal static string PropertyItemDescEventNotifier {
            get {
                return ResourceManager.GetString("PropertyItemDescEventNotifier", resourceCulture);
            }
        }
        internal static string PropertyItemDescExecutable {
            get {
                return ResourceManager.GetString("PropertyItemDescExecutable", resourceCulture);
            }
        }
        internal static string PropertyItemDescHistorizing {
            get {
                return ResourceManager.GetString("PropertyItemDescHistorizing", resourceCulture);
            }
        }
        internal static string PropertyItemDescInverseName {
            get {
                return ResourceManager.GetString("PropertyItemDescInverseName", resourceCulture);
            }
        }
        internal static string PropertyItemDescIsAbstract {
            get {
                return ResourceManager.GetString("PropertyItemDescIsAbstract", resourceCulture);
            }
        }
        internal static string PropertyItemDescMethodeId {
            get {
                return ResourceManager.GetString("PropertyItemDescMethodeId", resourceCulture);
            }
        }
        internal static string PropertyItemDescMinimumSamplingInterval {
            get {
                return ResourceManager.GetString("PropertyItemDescMinimumSamplingInterval", resourceCulture);
            }
        }
        internal static string PropertyItemDescName {
            get {
                return ResourceManager.GetString("PropertyItemDescName", resourceCulture);
            }
        }
        internal static string PropertyItemDescNodeClass {
            get {
                return ResourceManager.GetString("PropertyItemDescNodeClass", resourceCulture);
            }
        }
        internal static string PropertyItemDescNodeId {
            get {
                return ResourceManager.GetString("PropertyItemDescNodeId", resourceCulture);
            }
        }
        internal static string PropertyItemDescObjectId {
            get {
                return ResourceManager.GetString("PropertyItemDescObjectId", resourceCulture);
            }
        }
        internal static string PropertyItemDescResult {
            get {
                return ResourceManager.GetString("PropertyItemDescResult", resourceCulture);
            }
        }
        internal static string PropertyItemDescSymmetric {
            get {
                return ResourceManager.GetString("PropertyItemDescSymmetric", resourceCulture);
            }
        }
        internal static string PropertyItemDescUserAccessLevel {
            get {
                return ResourceManager.GetString("PropertyItemDescUserAccessLevel", resourceCulture);
            }
        }
        internal static string PropertyItemDescUserExecutable {
            get {
                return ResourceManager.GetString("PropertyItemDescUserExecutable", resourceCulture);
            }
        }
        internal static string PropertyItemDescUserWriteMask {
            get {
                return ResourceManager.GetString("PropertyItemDescUserWriteMask", resourceCulture);
            }
        }
        internal static string PropertyItemDescValue {
            get {
                return ResourceManager.GetString("PropertyItemDescValue", resourceCulture);
            }
        }
        internal static string PropertyItemDescValueRank {
            get {
                return ResourceManager.GetString("PropertyItemDescValueRank", resourceCulture);
            }
        }
        internal static string PropertyItemDescWriteMask {
            get {
                return ResourceManager.GetString("PropertyItemDescWriteMask", resourceCulture);
            }
        }
        internal static string PropertyItemInputArguments {
            get {
                return ResourceManager.GetString("PropertyItemInputArguments", resourceCulture);
            }
        }
        internal static string PropertyItemLabelAccessLevel {
            get {
                return ResourceManager.GetString("PropertyItemLabelAccessLevel", resourceCulture);
            }
        }
        internal static string PropertyItemLabelArrayDimensions {
            get {
                return ResourceManager.GetString("PropertyItemLabelArrayDimensions", resourceCulture);
            }
        }
        internal static string PropertyItemLabelBrowseName {
            get {
                return ResourceManager.GetString("PropertyItemLabelBrowseName", resourceCulture);
            }
        }
        internal static string PropertyItemLabelContainsNoLoops {
            get {
                return ResourceManager.GetString("PropertyItemLabelContainsNoLoops", resourceCulture);
            }
        }
        internal static string PropertyItemLabelDataType {
            get {
                return ResourceManager.GetString("PropertyItemLabelDataType", resourceCulture);
            }
        }
        internal static string PropertyItemLabelDataTypeId {
            get {
                return ResourceManager.GetString("PropertyItemLabelDataTypeId", resourceCulture);
            }
        }
        internal static string PropertyItemLabelDescription {
            get {
                return ResourceManager.GetString("PropertyItemLabelDescription", resourceCulture);
            }
        }
        internal static string PropertyItemLabelEventNotifier {
            get {
                return ResourceManager.GetString("PropertyItemLabelEventNotifier", resourceCulture);
            }
        }
        internal static string PropertyItemLabelExecutable {
            get {
                return ResourceManager.GetString("PropertyItemLabelExecutable", resourceCulture);
            }
        }
        internal static string PropertyItemLabelHistorizing {
            get {
                return ResourceManager.GetString("PropertyItemLabelHistorizing", resourceCulture);
            }
        }
        internal static string PropertyItemLabelInverseName {
            get {
                return ResourceManager.GetString("PropertyItemLabelInverseName", resourceCulture);
            }
        }
        internal static string PropertyItemLabelIsAbstract {
            get {
                return ResourceManager.GetString("PropertyItemLabelIsAbstract", resourceCulture);
            }
        }
        internal static string PropertyItemLabelMethodId {
            get {
                return ResourceManager.GetString("PropertyItemLabelMethodId", resourceCulture);
            }
        }
        internal static string PropertyItemLabelMinimumSamplingInterval {
            get {
                return ResourceManager.GetString("PropertyItemLabelMinimumSamplingInterval", resourceCulture);
            }
        }
        internal static string PropertyItemLabelName {
            get {
                return ResourceManager.GetString("PropertyItemLabelName", resourceCulture);
            }
        }
        internal static string PropertyItemLabelNodeClass {
            get {
                return ResourceManager.GetString("PropertyItemLabelNodeClass", resourceCulture);
            }
        }
        internal static string PropertyItemLabelNodeDisplayName {
            get {
                return ResourceManager.GetString("PropertyItemLabelNodeDisplayName", resourceCulture);
            }
        }
        internal static string PropertyItemLabelNodeId {
            get {
                return ResourceManager.GetString("PropertyItemLabelNodeId", resourceCulture);
            }
        }
        internal static string PropertyItemLabelObjectId {
            get {
                return ResourceManager.GetString("PropertyItemLabelObjectId", resourceCulture);
            }
        }
        internal static string PropertyItemLabelSymmetric {
            get {
                return ResourceManager.GetString("PropertyItemLabelSymmetric", resourceCulture);
            }
        }
        internal static string PropertyItemLabelUserAccessLevel {
            get {
                return ResourceManager.GetString("PropertyItemLabelUserAccessLevel", resourceCulture);
            }
        }
        internal static string PropertyItemLabelUserExecutable {
            get {
                return ResourceManager.GetString("PropertyItemLabelUserExecutable", resourceCulture);
            }
        }
        internal static string PropertyItemLabelUserWriteMask {
            get {
                return ResourceManager.GetString("PropertyItemLabelUserWriteMask", resourceCulture);
            }
        }
        internal static string PropertyItemLabelValue {
            get {
                return ResourceManager.GetString("PropertyItemLabelValue", resourceCulture);
            }
        }
        internal static string PropertyItemLabelValueRank {
            get {
                return ResourceManager.GetString("PropertyItemLabelValueRank", resourceCulture);
            }
        }
        internal static string PropertyItemLabelWriteMask {
            get {
                return ResourceManager.GetString("PropertyItemLabelWriteMask", resourceCulture);
            }
        }
        internal static string PropertyItemOutputArguments {
            get {
                return ResourceManager.GetString("PropertyItemOutputArguments", resourceCulture);
            }
        }
        internal static string PropertyItemPublishingEnabled {
            get {
                return ResourceManager.GetString("PropertyItemPublishingEnabled", resourceCulture);
            }
        }
        internal static string PropertyItemPublishingEnabledDesc {
            get {
                return ResourceManager.GetString("PropertyItemPublishingEnabledDesc", resourceCulture);
            }
        }
        internal static string PropertyItemResult {
            get {
                return ResourceManager.GetString("PropertyItemResult", resourceCulture);
            }
        }
        internal static string PropertyItemSubscriptionLifeTimeCount {
            get {
                return ResourceManager.GetString("PropertyItemSubscriptionLifeTimeCount", resourceCulture);
            }
        }
        internal static string PropertyItemSubscriptionLifeTimeCountDesc {
            get {
                return ResourceManager.GetString("PropertyItemSubscriptionLifeTimeCountDesc", resourceCulture);
            }
        }
        internal static string PropertyItemSubscriptionMaxKeepAliveCount {
            get {
                return ResourceManager.GetString("PropertyItemSubscriptionMaxKeepAliveCount", resourceCulture);
            }
        }
        internal static string PropertyItemSubscriptionMaxKeepAliveCountDesc {
            get {
                return ResourceManager.GetString("PropertyItemSubscriptionMaxKeepAliveCountDesc", resourceCulture);
            }
        }
        internal static string PropertyItemSubscriptionName {
            get {
                return ResourceManager.GetString("PropertyItemSubscriptionName", resourceCulture);
            }
        }
        internal static string PropertyItemSubscriptionNameDesc {
            get {
                return ResourceManager.GetString("PropertyItemSubscriptionNameDesc", resourceCulture);
            }
        }
        internal static string PropertyItemSubscriptionPriority {
            get {
                return ResourceManager.GetString("PropertyItemSubscriptionPriority", resourceCulture);
            }
        }
        internal static string PropertyItemSubscriptionPriorityDesc {
            get {
                return ResourceManager.GetString("PropertyItemSubscriptionPriorityDesc", resourceCulture);
            }
        }
        internal static string PropertyItemSubscriptionPublishingInterval {
            get {
                return ResourceManager.GetString("PropertyItemSubscriptionPublishingInterval", resourceCulture);
            }
        }
        internal static string PropertyItemSubscriptionPublishingIntervalDesc {
            get {
                return ResourceManager.GetString("PropertyItemSubscriptionPublishingIntervalDesc", resourceCulture);
            }
        }
        internal static string PropertyNameMaxNotificationsPerPublish {
            get {
                return ResourceManager.GetString("PropertyNameMaxNotificationsPerPublish", resourceCulture);
            }
        }
        internal static string PropertyNameMaxNotificationsPerPublishDesc {
            get {
                return ResourceManager.GetString("PropertyNameMaxNotificationsPerPublishDesc", resourceCulture);
            }
        }
        internal static string PropertyNameRevisedLifeTimeCount {
            get {
                return ResourceManager.GetString("PropertyNameRevisedLifeTimeCount", resourceCulture);
            }
        }
        internal static string PropertyNameRevisedLifeTimeCountDesc {
            get {
                return ResourceManager.GetString("PropertyNameRevisedLifeTimeCountDesc", resourceCulture);
            }
        }
        internal static string PropertyNameRevisedMaxKeepAliveCount {
            get {
                return ResourceManager.GetString("PropertyNameRevisedMaxKeepAliveCount", resourceCulture);
            }
        }
        internal static string PropertyNameRevisedMaxKeepAliveCountDesc {
            get {
                return ResourceManager.GetString("PropertyNameRevisedMaxKeepAliveCountDesc", resourceCulture);
            }
        }
        internal static string PropertyNameRevisedPublishingInterval {
            get {
                return ResourceManager.GetString("PropertyNameRevisedPublishingInterval", resourceCulture);
            }
        }
        internal static string PropertyNameRevisedPublishingIntervalDesc {
            get {
                return ResourceManager.GetString("PropertyNameRevisedPublishingIntervalDesc", resourceCulture);
            }
        }
        internal static string PropertyNameSubscriptionId {
            get {
                return ResourceManager.GetString("PropertyNameSubscriptionId", resourceCulture);
            }
        }
        internal static string PropertyNameSubscriptionIdDesc {
            get {
                return ResourceManager.GetString("PropertyNameSubscriptionIdDesc", resourceCulture);
            }
        }
        internal static string SelectedEventsOnActiveWindowTxt {
            get {
                return ResourceManager.GetString("SelectedEventsOnActiveWindowTxt", resourceCulture);
            }
        }
        internal static string SelectedLogValuesOnActiveWindowTxt {
            get {
                return ResourceManager.GetString("SelectedLogValuesOnActiveWindowTxt", resourceCulture);
            }
        }
        internal static string SelectedMIsOnActiveWindowTxt {
            get {
                return ResourceManager.GetString("SelectedMIsOnActiveWindowTxt", resourceCulture);
            }
        }
        internal static string SessionCertificateMandatoryMsg {
            get {
                return ResourceManager.GetString("SessionCertificateMandatoryMsg", resourceCulture);
            }
        }
        internal static string SessionEndpointUrlMandatoryMsg {
            get {
                return ResourceManager.GetString("SessionEndpointUrlMandatoryMsg", resourceCulture);
            }
        }
        internal static string SessionPasswordMandatoryMsg {
            get {
                return ResourceManager.GetString("SessionPasswordMandatoryMsg", resourceCulture);
            }
        }
        internal static string SessionUserNameMandatoryMsg {
            get {
                return ResourceManager.GetString("SessionUserNameMandatoryMsg", resourceCulture);
            }
        }
        internal static string SuccessfulValidationTxt {
            get {
                return ResourceManager.GetString("SuccessfulValidationTxt", resourceCulture);
            }
        }
        internal static string TrueValueTxt {
            get {
                return ResourceManager.GetString("TrueValueTxt", resourceCulture);
            }
        }
    }
}

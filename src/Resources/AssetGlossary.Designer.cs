#pragma warning disable 1591

namespace Resources {
    
    
    /// <summary>
    ///   A class representing localized strings. Use: <see cref="Get"/>.
    ///   Calls using a default value wiil, however, store the default value fo the resource if it is missing (which can be upated in the resource editor as needed).
    ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
    /// </summary>
    public sealed class AssetGlossary {
        
        /// <summary>
        ///   Gets the localized string identified by <c>resourceName</c>.
        ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns>Resource value or a default string if the resource could not be found</returns>
        public static string Get(string resourceName) {
            var value = global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", resourceName) as string;
            return value ?? string.Format("[AssetGlossary.{0}]", resourceName);
        }
        
        /// <summary>
        ///   Gets the localized string identified by <c>resourceName</c>.
        ///   If the resource does not exist, it will be stored with this default <c>defaultValue</c>.
        ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <param name="defaultValue">Default Value to apply when the resource is missing.</param>
        /// <returns>Resource value or a default string if the resource could not be found</returns>
        /// <remarks>Changing this default value in the code will have no effect; you should update the default via the resoruce editor or by manually setting a new value.</remarks>
        public static string Get(string resourceName, string defaultValue) {
            var value = global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", resourceName) as string;
            if (value == null && !string.IsNullOrEmpty(defaultValue)) {
                Rentara.Repository.NBResourceRepository.Current.SetResource("AssetGlossary", resourceName, "", defaultValue);
                value = defaultValue;
            }
            return value ?? string.Format("[AssetGlossary.{0}]", resourceName);
        }
        
        public static object AutorunCommand {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "AutorunCommand");
            }
        }
        
        public static object AutorunHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "AutorunHeader");
            }
        }
        
        public static object AutorunLocation {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "AutorunLocation");
            }
        }
        
        public static object AutorunName {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "AutorunName");
            }
        }
        
        public static object Chipset {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "Chipset");
            }
        }
        
        public static object ComputerChangesHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ComputerChangesHeader");
            }
        }
        
        public static object ComputerChangesInfoLine {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ComputerChangesInfoLine");
            }
        }
        
        public static object ComputerHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ComputerHeader");
            }
        }
        
        public static object ComputerInfoHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ComputerInfoHeader");
            }
        }
        
        public static object CouldNotGetChanges {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "CouldNotGetChanges");
            }
        }
        
        public static object CouldNotGetComputerInfo {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "CouldNotGetComputerInfo");
            }
        }
        
        public static object DeviceComment {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceComment");
            }
        }
        
        public static object DeviceContact {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceContact");
            }
        }
        
        public static object DeviceDescription {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceDescription");
            }
        }
        
        public static object DeviceFound {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceFound");
            }
        }
        
        public static object DeviceLastSeen {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceLastSeen");
            }
        }
        
        public static object DeviceLocation {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceLocation");
            }
        }
        
        public static object DeviceManufacturer {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceManufacturer");
            }
        }
        
        public static object DeviceModel {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceModel");
            }
        }
        
        public static object DeviceName {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceName");
            }
        }
        
        public static object DeviceNotSeen {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceNotSeen");
            }
        }
        
        public static object DeviceRemoved {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceRemoved");
            }
        }
        
        public static object Devices {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "Devices");
            }
        }
        
        public static object DeviceSerialNo {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceSerialNo");
            }
        }
        
        public static object DeviceType {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceType");
            }
        }
        
        public static object DeviceUpdated {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DeviceUpdated");
            }
        }
        
        public static object Domain {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "Domain");
            }
        }
        
        public static object Driver {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "Driver");
            }
        }
        
        public static object DriverDate {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DriverDate");
            }
        }
        
        public static object DriverVersion {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "DriverVersion");
            }
        }
        
        public static object GenInfoHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "GenInfoHeader");
            }
        }
        
        public static object HardDriveHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "HardDriveHeader");
            }
        }
        
        public static object Hardware {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "Hardware");
            }
        }
        
        public static object HDDLogicalDisks {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "HDDLogicalDisks");
            }
        }
        
        public static object HDDPartitions {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "HDDPartitions");
            }
        }
        
        public static object HDDSize {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "HDDSize");
            }
        }
        
        public static object Memory {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "Memory");
            }
        }
        
        public static object MonitorHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "MonitorHeader");
            }
        }
        
        public static object MultipleAssetResults {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "MultipleAssetResults");
            }
        }
        
        public static object NetworkAdapterHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "NetworkAdapterHeader");
            }
        }
        
        public static object NetworkDHCP {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "NetworkDHCP");
            }
        }
        
        public static object NetworkDNS {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "NetworkDNS");
            }
        }
        
        public static object NetworkGateway {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "NetworkGateway");
            }
        }
        
        public static object NetworkIP {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "NetworkIP");
            }
        }
        
        public static object NetworkMAC {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "NetworkMAC");
            }
        }
        
        public static object NetworkPrinter {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "NetworkPrinter");
            }
        }
        
        public static object NetworkWins {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "NetworkWins");
            }
        }
        
        public static object No {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "No");
            }
        }
        
        public static object NoAssetResults {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "NoAssetResults");
            }
        }
        
        public static object OldValueFormat {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "OldValueFormat");
            }
        }
        
        public static object OperatingSystem {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "OperatingSystem");
            }
        }
        
        public static object OSInstallDate {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "OSInstallDate");
            }
        }
        
        public static object OSInstallPath {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "OSInstallPath");
            }
        }
        
        public static object OSOrganisation {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "OSOrganisation");
            }
        }
        
        public static object OSRegUser {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "OSRegUser");
            }
        }
        
        public static object PrinterHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "PrinterHeader");
            }
        }
        
        public static object Processor {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "Processor");
            }
        }
        
        public static object Resolution {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "Resolution");
            }
        }
        
        public static object ServiceAutoNotRunning {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ServiceAutoNotRunning");
            }
        }
        
        public static object ServiceExec {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ServiceExec");
            }
        }
        
        public static object ServiceHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ServiceHeader");
            }
        }
        
        public static object ServiceName {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ServiceName");
            }
        }
        
        public static object ServiceOwner {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ServiceOwner");
            }
        }
        
        public static object ServicePack {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ServicePack");
            }
        }
        
        public static object ServiceStartMode {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ServiceStartMode");
            }
        }
        
        public static object ServiceStatus {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "ServiceStatus");
            }
        }
        
        public static object SnmpID {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "SnmpID");
            }
        }
        
        public static object Software {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "Software");
            }
        }
        
        public static object SoftwareFind {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "SoftwareFind");
            }
        }
        
        public static object SoftwareInstallDate {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "SoftwareInstallDate");
            }
        }
        
        public static object SoftwareLicenseKey {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "SoftwareLicenseKey");
            }
        }
        
        public static object SoftwareName {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "SoftwareName");
            }
        }
        
        public static object SoftwarePublisher {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "SoftwarePublisher");
            }
        }
        
        public static object SoftwareSearch {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "SoftwareSearch");
            }
        }
        
        public static object SoftwareVersion {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "SoftwareVersion");
            }
        }
        
        public static object SystemMemory {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "SystemMemory");
            }
        }
        
        public static object USBHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "USBHeader");
            }
        }
        
        public static object USBPort {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "USBPort");
            }
        }
        
        public static object VideoAdapterHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "VideoAdapterHeader");
            }
        }
        
        public static object Yes {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AssetGlossary", "Yes");
            }
        }
    }
}

#pragma warning restore 1591

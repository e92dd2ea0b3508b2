namespace TalsaTix.Fleet.Language.Resources {
    using System;
    
    
    /// <summary>
    ///   Uma classe de recurso fortemente tipado, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen
    // com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResources_pt_PT {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources_pt_PT() {
        }
        
        /// <summary>
        ///   Retorna a instância do ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TalsaTix.Fleet.Language.Resources.AppResources_pt_PT", typeof(AppResources_pt_PT).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso fortemente tipada.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Sobre.
        /// </summary>
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a A conta está desativada.
        /// </summary>
        public static string AccountDisabled {
            get {
                return ResourceManager.GetString("AccountDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:AccountInactive.
        /// </summary>
        public static string AccountInactive {
            get {
                return ResourceManager.GetString("AccountInactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:AccountLocked.
        /// </summary>
        public static string AccountLocked {
            get {
                return ResourceManager.GetString("AccountLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:AccountUnverified.
        /// </summary>
        public static string AccountUnverified {
            get {
                return ResourceManager.GetString("AccountUnverified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Admin.
        /// </summary>
        public static string Admin {
            get {
                return ResourceManager.GetString("Admin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Ago.
        /// </summary>
        public static string Ago {
            get {
                return ResourceManager.GetString("Ago", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:AlertNoEmailAccount.
        /// </summary>
        public static string AlertNoEmailAccount {
            get {
                return ResourceManager.GetString("AlertNoEmailAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Todos.
        /// </summary>
        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Entrar.
        /// </summary>
        public static string AppBarButtonText {
            get {
                return ResourceManager.GetString("AppBarButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Opções.
        /// </summary>
        public static string AppBarMenuItemText {
            get {
                return ResourceManager.GetString("AppBarMenuItemText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Version A02.
        /// </summary>
        public static string AppInfo {
            get {
                return ResourceManager.GetString("AppInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a TalsaTix.iOS.
        /// </summary>
        public static string ApplicationTitle {
            get {
                return ResourceManager.GetString("ApplicationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Fleet IoT.
        /// </summary>
        public static string AppName {
            get {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Asset.
        /// </summary>
        public static string Asset {
            get {
                return ResourceManager.GetString("Asset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:AssetDetail.
        /// </summary>
        public static string AssetDetail {
            get {
                return ResourceManager.GetString("AssetDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Assets.
        /// </summary>
        public static string Assets {
            get {
                return ResourceManager.GetString("Assets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:AssociatedAsset.
        /// </summary>
        public static string AssociatedAsset {
            get {
                return ResourceManager.GetString("AssociatedAsset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:AssociatedDriver.
        /// </summary>
        public static string AssociatedDriver {
            get {
                return ResourceManager.GetString("AssociatedDriver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Conectar-se automaticamente.
        /// </summary>
        public static string AutoLogin {
            get {
                return ResourceManager.GetString("AutoLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Voltar.
        /// </summary>
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:ChangeServerNotification.
        /// </summary>
        public static string ChangeServerNotification {
            get {
                return ResourceManager.GetString("ChangeServerNotification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Clustering.
        /// </summary>
        public static string Clustering {
            get {
                return ResourceManager.GetString("Clustering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Days.
        /// </summary>
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Feito.
        /// </summary>
        public static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Condutor.
        /// </summary>
        public static string Driver {
            get {
                return ResourceManager.GetString("Driver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:DriverDetail.
        /// </summary>
        public static string DriverDetail {
            get {
                return ResourceManager.GetString("DriverDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Condutores.
        /// </summary>
        public static string Drivers {
            get {
                return ResourceManager.GetString("Drivers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailAlt.
        /// </summary>
        public static string EmailAlt {
            get {
                return ResourceManager.GetString("EmailAlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailDistance.
        /// </summary>
        public static string EmailDistance {
            get {
                return ResourceManager.GetString("EmailDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailDuration.
        /// </summary>
        public static string EmailDuration {
            get {
                return ResourceManager.GetString("EmailDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailEnd.
        /// </summary>
        public static string EmailEnd {
            get {
                return ResourceManager.GetString("EmailEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailEvent.
        /// </summary>
        public static string EmailEvent {
            get {
                return ResourceManager.GetString("EmailEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Events.
        /// </summary>
        public static string EmailEvents {
            get {
                return ResourceManager.GetString("EmailEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailLastSeen.
        /// </summary>
        public static string EmailLastSeen {
            get {
                return ResourceManager.GetString("EmailLastSeen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailLat.
        /// </summary>
        public static string EmailLat {
            get {
                return ResourceManager.GetString("EmailLat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailLocation.
        /// </summary>
        public static string EmailLocation {
            get {
                return ResourceManager.GetString("EmailLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailLon.
        /// </summary>
        public static string EmailLon {
            get {
                return ResourceManager.GetString("EmailLon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailMaxSpeed.
        /// </summary>
        public static string EmailMaxSpeed {
            get {
                return ResourceManager.GetString("EmailMaxSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailOdometer.
        /// </summary>
        public static string EmailOdometer {
            get {
                return ResourceManager.GetString("EmailOdometer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailSpeed.
        /// </summary>
        public static string EmailSpeed {
            get {
                return ResourceManager.GetString("EmailSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EmailStart.
        /// </summary>
        public static string EmailStart {
            get {
                return ResourceManager.GetString("EmailStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EventDate.
        /// </summary>
        public static string EventDate {
            get {
                return ResourceManager.GetString("EventDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EventDriver.
        /// </summary>
        public static string EventDriver {
            get {
                return ResourceManager.GetString("EventDriver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EventLocation.
        /// </summary>
        public static string EventLocation {
            get {
                return ResourceManager.GetString("EventLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EventName.
        /// </summary>
        public static string EventName {
            get {
                return ResourceManager.GetString("EventName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:NumberEvents.
        /// </summary>
        public static string EventNoValue {
            get {
                return ResourceManager.GetString("EventNoValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:EventValue.
        /// </summary>
        public static string EventValue {
            get {
                return ResourceManager.GetString("EventValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Fav.
        /// </summary>
        public static string FavAll {
            get {
                return ResourceManager.GetString("FavAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:FavDetail.
        /// </summary>
        public static string FavDetail {
            get {
                return ResourceManager.GetString("FavDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:FilterBox.
        /// </summary>
        public static string FilterBox {
            get {
                return ResourceManager.GetString("FilterBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:GenericErrorOccurred.
        /// </summary>
        public static string GenericErrorOccurred {
            get {
                return ResourceManager.GetString("GenericErrorOccurred", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Hours.
        /// </summary>
        public static string Hours {
            get {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Imperial.
        /// </summary>
        public static string Imperial {
            get {
                return ResourceManager.GetString("Imperial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:InternetConnected.
        /// </summary>
        public static string InternetConnected {
            get {
                return ResourceManager.GetString("InternetConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Dados inválidos.
        /// </summary>
        public static string InvalidCredentials {
            get {
                return ResourceManager.GetString("InvalidCredentials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Loading.
        /// </summary>
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Falha ao obter o seu endereço.
        /// </summary>
        public static string LocationFailed {
            get {
                return ResourceManager.GetString("LocationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Para que possamos projetar a sua localização, precisamos a sua permissão para acessar os recursos de localização deste dispositivo. Permitir agora?.
        /// </summary>
        public static string LocationPermission {
            get {
                return ResourceManager.GetString("LocationPermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a  Permissão de Localização Necessária.
        /// </summary>
        public static string LocationPermissionHeading {
            get {
                return ResourceManager.GetString("LocationPermissionHeading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Entrar.
        /// </summary>
        public static string LoginButton {
            get {
                return ResourceManager.GetString("LoginButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:LoginConnectivityError.
        /// </summary>
        public static string LoginConnectivityError {
            get {
                return ResourceManager.GetString("LoginConnectivityError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Erro de login.
        /// </summary>
        public static string LoginErrorTitle {
            get {
                return ResourceManager.GetString("LoginErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Por favor, digite um email válido.
        /// </summary>
        public static string LoginInvalidEmailError {
            get {
                return ResourceManager.GetString("LoginInvalidEmailError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Forneça o seu email para conectar.
        /// </summary>
        public static string LoginNoEmailError {
            get {
                return ResourceManager.GetString("LoginNoEmailError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Forneça a sua senha para conectar.
        /// </summary>
        public static string LoginNoPasswordError {
            get {
                return ResourceManager.GetString("LoginNoPasswordError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Por favor, selecione um host para se conectar.
        /// </summary>
        public static string LoginNoServerSelectedError {
            get {
                return ResourceManager.GetString("LoginNoServerSelectedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Senha.
        /// </summary>
        public static string LoginPassword {
            get {
                return ResourceManager.GetString("LoginPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Selecionar host.
        /// </summary>
        public static string LoginSelectServer {
            get {
                return ResourceManager.GetString("LoginSelectServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Email.
        /// </summary>
        public static string LoginUserName {
            get {
                return ResourceManager.GetString("LoginUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Version.
        /// </summary>
        public static string LoginVersion {
            get {
                return ResourceManager.GetString("LoginVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Terminar sessão.
        /// </summary>
        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Map.
        /// </summary>
        public static string Map {
            get {
                return ResourceManager.GetString("Map", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Híbrida.
        /// </summary>
        public static string MapHybrid {
            get {
                return ResourceManager.GetString("MapHybrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Taxa de atualização do mapa.
        /// </summary>
        public static string MapRefreshRate {
            get {
                return ResourceManager.GetString("MapRefreshRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Satélite.
        /// </summary>
        public static string MapSatellite {
            get {
                return ResourceManager.GetString("MapSatellite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Rua.
        /// </summary>
        public static string MapStreet {
            get {
                return ResourceManager.GetString("MapStreet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Tipo de medida.
        /// </summary>
        public static string MeasurementType {
            get {
                return ResourceManager.GetString("MeasurementType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:MenuItemSummary.
        /// </summary>
        public static string MenuItemSummary {
            get {
                return ResourceManager.GetString("MenuItemSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Métrico.
        /// </summary>
        public static string Metric {
            get {
                return ResourceManager.GetString("Metric", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:MetricHiRes.
        /// </summary>
        public static string MetricHiRes {
            get {
                return ResourceManager.GetString("MetricHiRes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Minutes.
        /// </summary>
        public static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:MyLocationDisabledMsg.
        /// </summary>
        public static string MyLocationDisabledMsg {
            get {
                return ResourceManager.GetString("MyLocationDisabledMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:MyLocationDisabledTitle.
        /// </summary>
        public static string MyLocationDisabledTitle {
            get {
                return ResourceManager.GetString("MyLocationDisabledTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Minha localização.
        /// </summary>
        public static string MyPosition {
            get {
                return ResourceManager.GetString("MyPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Navigation.
        /// </summary>
        public static string Navigation {
            get {
                return ResourceManager.GetString("Navigation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Fechar gaveta de navegação.
        /// </summary>
        public static string navigation_drawer_close {
            get {
                return ResourceManager.GetString("navigation_drawer_close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Abrir gaveta de navegação.
        /// </summary>
        public static string navigation_drawer_open {
            get {
                return ResourceManager.GetString("navigation_drawer_open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Não tem acesso.
        /// </summary>
        public static string NoAccess {
            get {
                return ResourceManager.GetString("NoAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Não tem acesso aos ativos.
        /// </summary>
        public static string NoAccessAssets {
            get {
                return ResourceManager.GetString("NoAccessAssets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Não tem acesso aos condutores.
        /// </summary>
        public static string NoAccessDrivers {
            get {
                return ResourceManager.GetString("NoAccessDrivers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Endereço indisponível.
        /// </summary>
        public static string NoAddress {
            get {
                return ResourceManager.GetString("NoAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:NoAssociatedAsset.
        /// </summary>
        public static string NoAssociatedAsset {
            get {
                return ResourceManager.GetString("NoAssociatedAsset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:NoAssociatedDriver.
        /// </summary>
        public static string NoAssociatedDriver {
            get {
                return ResourceManager.GetString("NoAssociatedDriver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:NoConnectionExceptionMessage.
        /// </summary>
        public static string NoConnectionExceptionMessage {
            get {
                return ResourceManager.GetString("NoConnectionExceptionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:NoConnectivity.
        /// </summary>
        public static string NoConnectivity {
            get {
                return ResourceManager.GetString("NoConnectivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:NoConnectivityCannotFetch.
        /// </summary>
        public static string NoConnectivityCannotFetch {
            get {
                return ResourceManager.GetString("NoConnectivityCannotFetch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:NoConnectivityCannotUpdate.
        /// </summary>
        public static string NoConnectivityCannotUpdate {
            get {
                return ResourceManager.GetString("NoConnectivityCannotUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:NoDriverIdentified.
        /// </summary>
        public static string NoDriverIdentified {
            get {
                return ResourceManager.GetString("NoDriverIdentified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:NoInternetMessage.
        /// </summary>
        public static string NoInternet {
            get {
                return ResourceManager.GetString("NoInternet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Nenhum selecionado.
        /// </summary>
        public static string NoneSelectedLabel {
            get {
                return ResourceManager.GetString("NoneSelectedLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Não possui nenhuma organização associada.
        /// </summary>
        public static string NoOrg {
            get {
                return ResourceManager.GetString("NoOrg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Nenhum servidor está acessível.
        ///
        ///Clique em OK para entrar em outro servidor.
        ///
        ///Clique em RE-TENTAR para fazer login novamente.
        ///
        ///Clique em CANCELAR para fechar o aplicativo..
        /// </summary>
        public static string NoServerReachable {
            get {
                return ResourceManager.GetString("NoServerReachable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Não foi possível recuperar seus eventos recentes. Talvez o servidor esteja indisponível..
        /// </summary>
        public static string NoServerReachableEvents {
            get {
                return ResourceManager.GetString("NoServerReachableEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Não foi possível localizar suas viagens. Talvez o servidor esteja indisponível..
        /// </summary>
        public static string NoServerReachableTrips {
            get {
                return ResourceManager.GetString("NoServerReachableTrips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Nenhuma viagem disponível para o período selecionado..
        /// </summary>
        public static string NoTripData {
            get {
                return ResourceManager.GetString("NoTripData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:NumberEvents.
        /// </summary>
        public static string NumberEvents {
            get {
                return ResourceManager.GetString("NumberEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:TripCount.
        /// </summary>
        public static string NumberTrips {
            get {
                return ResourceManager.GetString("NumberTrips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Ok.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Organizações.
        /// </summary>
        public static string OrganisationsSelectionViewTitle {
            get {
                return ResourceManager.GetString("OrganisationsSelectionViewTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Nenhuma organização foi selecionada ainda.
        /// </summary>
        public static string OrgNotSelected {
            get {
                return ResourceManager.GetString("OrgNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Reproduzir vídeo.
        /// </summary>
        public static string ReplayVideo {
            get {
                return ResourceManager.GetString("ReplayVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a LeftToRight.
        /// </summary>
        public static string ResourceFlowDirection {
            get {
                return ResourceManager.GetString("ResourceFlowDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a pt-PT.
        /// </summary>
        public static string ResourceLanguage {
            get {
                return ResourceManager.GetString("ResourceLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Seconds.
        /// </summary>
        public static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:SelectedAssetCount.
        /// </summary>
        public static string SelectedAssetCount {
            get {
                return ResourceManager.GetString("SelectedAssetCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:SelectedAssetsLabel.
        /// </summary>
        public static string SelectedAssetsLabel {
            get {
                return ResourceManager.GetString("SelectedAssetsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:SelectedDriverCount.
        /// </summary>
        public static string SelectedDriverCount {
            get {
                return ResourceManager.GetString("SelectedDriverCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Condutores selecionados.
        /// </summary>
        public static string SelectedDriversLabel {
            get {
                return ResourceManager.GetString("SelectedDriversLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:SelectedEventCount.
        /// </summary>
        public static string SelectedEventCount {
            get {
                return ResourceManager.GetString("SelectedEventCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Eventos selecionados.
        /// </summary>
        public static string SelectedEventsLabel {
            get {
                return ResourceManager.GetString("SelectedEventsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Selecionados.
        /// </summary>
        public static string SelectedLabel {
            get {
                return ResourceManager.GetString("SelectedLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:SelectedSiteCount.
        /// </summary>
        public static string SelectedSiteCount {
            get {
                return ResourceManager.GetString("SelectedSiteCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:SelectedSitesLabel.
        /// </summary>
        public static string SelectedSitesLabel {
            get {
                return ResourceManager.GetString("SelectedSitesLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Ativos.
        /// </summary>
        public static string SelectionAssets {
            get {
                return ResourceManager.GetString("SelectionAssets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Condutores.
        /// </summary>
        public static string SelectionDrivers {
            get {
                return ResourceManager.GetString("SelectionDrivers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Eventos.
        /// </summary>
        public static string SelectionEvents {
            get {
                return ResourceManager.GetString("SelectionEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Organização.
        /// </summary>
        public static string SelectionOrg {
            get {
                return ResourceManager.GetString("SelectionOrg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Seleções.
        /// </summary>
        public static string Selections {
            get {
                return ResourceManager.GetString("Selections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Local.
        /// </summary>
        public static string SelectionSite {
            get {
                return ResourceManager.GetString("SelectionSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Seleção de Objetos.
        /// </summary>
        public static string SelectionViewTitle {
            get {
                return ResourceManager.GetString("SelectionViewTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Semi-Métrico (Canadá).
        /// </summary>
        public static string SemiMetricCanada {
            get {
                return ResourceManager.GetString("SemiMetricCanada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Semimétrico (Nós).
        /// </summary>
        public static string SemiMetricUk {
            get {
                return ResourceManager.GetString("SemiMetricUk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Semimétrico (Nós).
        /// </summary>
        public static string SemiMetricUsGallons {
            get {
                return ResourceManager.GetString("SemiMetricUsGallons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Server.
        /// </summary>
        public static string Server {
            get {
                return ResourceManager.GetString("Server", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Configurações.
        /// </summary>
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a As taxas de recarga do gps foram actualizadas para 5 seg.s.
        /// </summary>
        public static string SettingsMapRefreshRateMax {
            get {
                return ResourceManager.GetString("SettingsMapRefreshRateMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a As taxas de recarga do gps foram atualizadas para 15 seg.s.
        /// </summary>
        public static string SettingsMapRefreshRateMin {
            get {
                return ResourceManager.GetString("SettingsMapRefreshRateMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:ShareInfo.
        /// </summary>
        public static string ShareInfo {
            get {
                return ResourceManager.GetString("ShareInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:Signature.
        /// </summary>
        public static string Signature {
            get {
                return ResourceManager.GetString("Signature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Nenhum site foi selecionado ainda.
        /// </summary>
        public static string SiteNotSelected {
            get {
                return ResourceManager.GetString("SiteNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Sites.
        /// </summary>
        public static string SitesSelectionViewTitle {
            get {
                return ResourceManager.GetString("SitesSelectionViewTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Termos &amp; Cont.
        /// </summary>
        public static string TermsAndConditionsTitle {
            get {
                return ResourceManager.GetString("TermsAndConditionsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Teste.
        /// </summary>
        public static string Test {
            get {
                return ResourceManager.GetString("Test", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Total.
        /// </summary>
        public static string TotalUnSelectedLabel {
            get {
                return ResourceManager.GetString("TotalUnSelectedLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Viagens.
        /// </summary>
        public static string TripHistory {
            get {
                return ResourceManager.GetString("TripHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:UserProfileUpdatedSuccessfully.
        /// </summary>
        public static string UserProfileUpdatedSuccessfully {
            get {
                return ResourceManager.GetString("UserProfileUpdatedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:UserProfileUpdatedUnSuccessfully.
        /// </summary>
        public static string UserProfileUpdatedUnSuccessfully {
            get {
                return ResourceManager.GetString("UserProfileUpdatedUnSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:UserSettings.
        /// </summary>
        public static string UserSettings {
            get {
                return ResourceManager.GetString("UserSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Semimétrico (US).
        /// </summary>
        public static string USImperial {
            get {
                return ResourceManager.GetString("USImperial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:ViaData.
        /// </summary>
        public static string ViaData {
            get {
                return ResourceManager.GetString("ViaData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a id:ViaWiFi.
        /// </summary>
        public static string ViaWiFi {
            get {
                return ResourceManager.GetString("ViaWiFi", resourceCulture);
            }
        }
    }
}

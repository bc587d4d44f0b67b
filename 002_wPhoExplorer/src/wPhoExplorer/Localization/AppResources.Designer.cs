namespace wPhoExplorer.Localization {

    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class AppResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateC" +
            "ode")]
        internal AppResources() {
        }

        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("wPhoExplorer.Localization.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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

        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }

        public static string AboutTitle {
            get {
                return ResourceManager.GetString("AboutTitle", resourceCulture);
            }
        }

        public static string AboutUpperTitle {
            get {
                return ResourceManager.GetString("AboutUpperTitle", resourceCulture);
            }
        }

        public static string AddToFavorites {
            get {
                return ResourceManager.GetString("AddToFavorites", resourceCulture);
            }
        }

        public static string AttrArchieve {
            get {
                return ResourceManager.GetString("AttrArchieve", resourceCulture);
            }
        }

        public static string AttrHidden {
            get {
                return ResourceManager.GetString("AttrHidden", resourceCulture);
            }
        }

        public static string AttrInROM {
            get {
                return ResourceManager.GetString("AttrInROM", resourceCulture);
            }
        }

        public static string AttrNormal {
            get {
                return ResourceManager.GetString("AttrNormal", resourceCulture);
            }
        }

        public static string AttrReadOnly {
            get {
                return ResourceManager.GetString("AttrReadOnly", resourceCulture);
            }
        }

        public static string AttrSystem {
            get {
                return ResourceManager.GetString("AttrSystem", resourceCulture);
            }
        }

        public static string AttrTemporary {
            get {
                return ResourceManager.GetString("AttrTemporary", resourceCulture);
            }
        }

        public static string btnBack {
            get {
                return ResourceManager.GetString("btnBack", resourceCulture);
            }
        }

        public static string ConsistsFiles {
            get {
                return ResourceManager.GetString("ConsistsFiles", resourceCulture);
            }
        }

        public static string ConsistsFolders {
            get {
                return ResourceManager.GetString("ConsistsFolders", resourceCulture);
            }
        }

        public static string ConsistsOf {
            get {
                return ResourceManager.GetString("ConsistsOf", resourceCulture);
            }
        }

        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }

        public static string Created {
            get {
                return ResourceManager.GetString("Created", resourceCulture);
            }
        }

        public static string CreateFolder {
            get {
                return ResourceManager.GetString("CreateFolder", resourceCulture);
            }
        }

        public static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }

        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }

        public static string Files {
            get {
                return ResourceManager.GetString("Files", resourceCulture);
            }
        }

        public static string Filter {
            get {
                return ResourceManager.GetString("Filter", resourceCulture);
            }
        }

        public static string Folder {
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }

        public static string Folders {
            get {
                return ResourceManager.GetString("Folders", resourceCulture);
            }
        }

        public static string ForNewsCheck {
            get {
                return ResourceManager.GetString("ForNewsCheck", resourceCulture);
            }
        }

        public static string LastAccess {
            get {
                return ResourceManager.GetString("LastAccess", resourceCulture);
            }
        }

        public static string LastWrite {
            get {
                return ResourceManager.GetString("LastWrite", resourceCulture);
            }
        }

        public static string lblFilter {
            get {
                return ResourceManager.GetString("lblFilter", resourceCulture);
            }
        }

        public static string MainPageTitle {
            get {
                return ResourceManager.GetString("MainPageTitle", resourceCulture);
            }
        }

        public static string MakeDonation {
            get {
                return ResourceManager.GetString("MakeDonation", resourceCulture);
            }
        }

        public static string measureB {
            get {
                return ResourceManager.GetString("measureB", resourceCulture);
            }
        }

        public static string measureGB {
            get {
                return ResourceManager.GetString("measureGB", resourceCulture);
            }
        }

        public static string measureKB {
            get {
                return ResourceManager.GetString("measureKB", resourceCulture);
            }
        }

        public static string measureMB {
            get {
                return ResourceManager.GetString("measureMB", resourceCulture);
            }
        }

        public static string menuAbout {
            get {
                return ResourceManager.GetString("menuAbout", resourceCulture);
            }
        }

        public static string menuFilter {
            get {
                return ResourceManager.GetString("menuFilter", resourceCulture);
            }
        }

        public static string menuSelectAll {
            get {
                return ResourceManager.GetString("menuSelectAll", resourceCulture);
            }
        }

        public static string menuSelectNone {
            get {
                return ResourceManager.GetString("menuSelectNone", resourceCulture);
            }
        }

        public static string menuWphoManager {
            get {
                return ResourceManager.GetString("menuWphoManager", resourceCulture);
            }
        }

        public static string msgCopyError {
            get {
                return ResourceManager.GetString("msgCopyError", resourceCulture);
            }
        }

        public static string msgDeleteError {
            get {
                return ResourceManager.GetString("msgDeleteError", resourceCulture);
            }
        }

        public static string msgDeleteFileConfirmation {
            get {
                return ResourceManager.GetString("msgDeleteFileConfirmation", resourceCulture);
            }
        }

        public static string msgDeleteFilesConfirmation {
            get {
                return ResourceManager.GetString("msgDeleteFilesConfirmation", resourceCulture);
            }
        }

        public static string msgDeleteFolderConfirmation {
            get {
                return ResourceManager.GetString("msgDeleteFolderConfirmation", resourceCulture);
            }
        }

        public static string msgDeletingIsNotRecommended {
            get {
                return ResourceManager.GetString("msgDeletingIsNotRecommended", resourceCulture);
            }
        }

        public static string msgFileNameIsEmpty {
            get {
                return ResourceManager.GetString("msgFileNameIsEmpty", resourceCulture);
            }
        }

        public static string msgFolderNameIsEmpty {
            get {
                return ResourceManager.GetString("msgFolderNameIsEmpty", resourceCulture);
            }
        }

        public static string msgRenameError {
            get {
                return ResourceManager.GetString("msgRenameError", resourceCulture);
            }
        }

        public static string msgRenameFilesConfirmation {
            get {
                return ResourceManager.GetString("msgRenameFilesConfirmation", resourceCulture);
            }
        }

        public static string msgTitleError {
            get {
                return ResourceManager.GetString("msgTitleError", resourceCulture);
            }
        }

        public static string MultipleFiles {
            get {
                return ResourceManager.GetString("MultipleFiles", resourceCulture);
            }
        }

        public static string MultipleFileTypes {
            get {
                return ResourceManager.GetString("MultipleFileTypes", resourceCulture);
            }
        }

        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        public static string NewFolder {
            get {
                return ResourceManager.GetString("NewFolder", resourceCulture);
            }
        }

        public static string NewFolderName {
            get {
                return ResourceManager.GetString("NewFolderName", resourceCulture);
            }
        }

        public static string NoFiles {
            get {
                return ResourceManager.GetString("NoFiles", resourceCulture);
            }
        }

        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }

        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }

        public static string Path {
            get {
                return ResourceManager.GetString("Path", resourceCulture);
            }
        }

        public static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }

        public static string PropertiesTitle {
            get {
                return ResourceManager.GetString("PropertiesTitle", resourceCulture);
            }
        }

        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }

        public static string RemoveFromFavorites {
            get {
                return ResourceManager.GetString("RemoveFromFavorites", resourceCulture);
            }
        }

        public static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }

        public static string RenameFolder {
            get {
                return ResourceManager.GetString("RenameFolder", resourceCulture);
            }
        }

        public static string Root {
            get {
                return ResourceManager.GetString("Root", resourceCulture);
            }
        }

        public static string SearchFor {
            get {
                return ResourceManager.GetString("SearchFor", resourceCulture);
            }
        }

        public static string ShowFullPath {
            get {
                return ResourceManager.GetString("ShowFullPath", resourceCulture);
            }
        }

        public static string Size {
            get {
                return ResourceManager.GetString("Size", resourceCulture);
            }
        }

        public static string tabFavorites {
            get {
                return ResourceManager.GetString("tabFavorites", resourceCulture);
            }
        }

        public static string tabFiles {
            get {
                return ResourceManager.GetString("tabFiles", resourceCulture);
            }
        }

        public static string tabFolders {
            get {
                return ResourceManager.GetString("tabFolders", resourceCulture);
            }
        }

        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }

        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }

        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }

        public static string WantSupport {
            get {
                return ResourceManager.GetString("WantSupport", resourceCulture);
            }
        }

        public static string WriteIdeas {
            get {
                return ResourceManager.GetString("WriteIdeas", resourceCulture);
            }
        }
    }
}

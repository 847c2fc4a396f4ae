namespace BrilaRix.Resources.Localization.Messages {
    using System;
    
    
    /// <summary>
    ///   Strongly-typed and parameterized string resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Gets the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BrilaRix.Resources.Localization.Messages.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        ///   Looks up a localized string similar to No Reponse..
        /// </summary>
        public static string AcknowledgeNoResponse {
            get {
                return ResourceManager.GetString("AcknowledgeNoResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Ok..
        /// </summary>
        public static string AcknowledgeNot {
            get {
                return ResourceManager.GetString("AcknowledgeNot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown Reponse..
        /// </summary>
        public static string AcknowledgeUnknownResponse {
            get {
                return ResourceManager.GetString("AcknowledgeUnknownResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add labels from current template to the application list..
        /// </summary>
        public static string AddApplicableTemplateContentLabels {
            get {
                return ResourceManager.GetString("AddApplicableTemplateContentLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adds or displays the file attached with the selected label object..
        /// </summary>
        public static string AddDocumentFileBasedOnSelection {
            get {
                return ResourceManager.GetString("AddDocumentFileBasedOnSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adds or removes a space between each character string of the selected label field (text object)..
        /// </summary>
        public static string AddRemoveSpaceBetweenEachCharacterSelectedLabels {
            get {
                return ResourceManager.GetString("AddRemoveSpaceBetweenEachCharacterSelectedLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adds or removes a space between the each line of text strings within each label field (text object)..
        /// </summary>
        public static string AddRemoveSpaceBetweenEachLineTextSelectedLabels {
            get {
                return ResourceManager.GetString("AddRemoveSpaceBetweenEachLineTextSelectedLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Determines whether labels occupy the same amount of space usually occupied by labels printed from a particular format..
        /// </summary>
        public static string AdjustLabelLengthInCurrentDocument {
            get {
                return ResourceManager.GetString("AdjustLabelLengthInCurrentDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjusts the location of text strings and other objects with respect to the label they are contained on..
        /// </summary>
        public static string AdjustsLocationOfObjectsWithRespectToLabel {
            get {
                return ResourceManager.GetString("AdjustsLocationOfObjectsWithRespectToLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All formats and templates are already updated!.
        /// </summary>
        public static string AllFormatsAndTemplatesUpToDate {
            get {
                return ResourceManager.GetString("AllFormatsAndTemplatesUpToDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allows easy alignment of objects by dragging with the mouse and simultaneously resizing objects along the horizontal or vertical axis..
        /// </summary>
        public static string AllowsEasyAlignmentObjectsDragging {
            get {
                return ResourceManager.GetString("AllowsEasyAlignmentObjectsDragging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change document format.
        /// </summary>
        public static string ApplyDifferentLibraryFormatCurrentDocument {
            get {
                return ResourceManager.GetString("ApplyDifferentLibraryFormatCurrentDocument", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Assists with content entry based on a specific application=.
        /// </summary>
        public static string AssistsWithContentEntryBasedSpecificApplication {
            get {
                return ResourceManager.GetString("AssistsWithContentEntryBasedSpecificApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assists with date/time entry.
        /// </summary>
        public static string AssistsWithDateTimeEntry {
            get {
                return ResourceManager.GetString("AssistsWithDateTimeEntry", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Assists with printing multiple documents=.
        /// </summary>
        public static string AssistsWithPrintingMultipleDocuments {
            get {
                return ResourceManager.GetString("AssistsWithPrintingMultipleDocuments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically adjust the length of the label based upon the amount of text entered normally kept at the one-inch spacing interval..
        /// </summary>
        public static string AutomaticallyAjustLbelLngthBasedOnEnteredCntent {
            get {
                return ResourceManager.GetString("AutomaticallyAjustLbelLngthBasedOnEnteredCntent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System formats cannot be deleted!.
        /// </summary>
        public static string CannotDeleteSystemFormat {
            get {
                return ResourceManager.GetString("CannotDeleteSystemFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System printer types cannot be deleted!.
        /// </summary>
        public static string CannotDeleteSystemPrinterType {
            get {
                return ResourceManager.GetString("CannotDeleteSystemPrinterType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System formats can&apos;t be edited!.
        /// </summary>
        public static string CannotEditSistemFormat {
            get {
                return ResourceManager.GetString("CannotEditSistemFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System printer types cannot be edited!.
        /// </summary>
        public static string CannotEditSystemPrinterType {
            get {
                return ResourceManager.GetString("CannotEditSystemPrinterType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot execute query....
        /// </summary>
        public static string CannotExecuteQuery {
            get {
                return ResourceManager.GetString("CannotExecuteQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The BRILARIX format can not be found!.
        /// </summary>
        public static string CannotFindFormat {
            get {
                return ResourceManager.GetString("CannotFindFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot open. this file is in use by another program or computer. Please try to open the file later or ask the user who you are sharing with to close the file when they finish making changes!.
        /// </summary>
        public static string CannotOpenFileMsg {
            get {
                return ResourceManager.GetString("CannotOpenFileMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file Version.txt cannot be opened..
        /// </summary>
        public static string CannotOpenVersionFile {
            get {
                return ResourceManager.GetString("CannotOpenVersionFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cassett width is larger than format width!.
        /// </summary>
        public static string CassetteWidthLargerThanFormatWidth {
            get {
                return ResourceManager.GetString("CassetteWidthLargerThanFormatWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The fonts entered in the application cannot be changed to an equivalent font size that will fit both horizontally and vertically!.
        /// </summary>
        public static string ChangeFontMaximumSizeThatWillFitHorizontallyAndVertically {
            get {
                return ResourceManager.GetString("ChangeFontMaximumSizeThatWillFitHorizontallyAndVertically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change font size and stretch to fit both horizontally and vertically.
        /// </summary>
        public static string ChangeFontSizeFitHorizontallyAndStretchVertically {
            get {
                return ResourceManager.GetString("ChangeFontSizeFitHorizontallyAndStretchVertically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changes the order of selected objects in the front-to-back order, which can aid in easy alignment of objects on labels..
        /// </summary>
        public static string ChangesOrderOfSelectedObjectsFrontToBack {
            get {
                return ResourceManager.GetString("ChangesOrderOfSelectedObjectsFrontToBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changes the orientation of the text of the selected picked label text box object..
        /// </summary>
        public static string ChangesOrientationTextSelectedLabelTextbox {
            get {
                return ResourceManager.GetString("ChangesOrientationTextSelectedLabelTextbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change system behaviors and defaults (user preferences).
        /// </summary>
        public static string ChangeSystemBehaviorsAndDefaultsUserPreferences {
            get {
                return ResourceManager.GetString("ChangeSystemBehaviorsAndDefaultsUserPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changes the treatment of text line ends when typed within a multi line text string..
        /// </summary>
        public static string ChangeTreatmentTextEndEachLine {
            get {
                return ResourceManager.GetString("ChangeTreatmentTextEndEachLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changes the types of formats and templates that are currently displayed in the Document Template Library..
        /// </summary>
        public static string ChangeViewFormatsTemplatesFilter {
            get {
                return ResourceManager.GetString("ChangeViewFormatsTemplatesFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checks the whole document for label content (Text Box and Bar Code objects)  hidden outside active  (or used) label areas and therefore not likely to be printed, and will give the user the option to delete it if any is found..
        /// </summary>
        public static string ChecksDocumentForContentHiddenOutsideLabelAreas {
            get {
                return ResourceManager.GetString("ChecksDocumentForContentHiddenOutsideLabelAreas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erase all text entries..
        /// </summary>
        public static string ClearTextEntries {
            get {
                return ResourceManager.GetString("ClearTextEntries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close File Without Saving.
        /// </summary>
        public static string CloseFileWithoutSaving {
            get {
                return ResourceManager.GetString("CloseFileWithoutSaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Column name not found in this table!.
        /// </summary>
        public static string ColumNameNotFound {
            get {
                return ResourceManager.GetString("ColumNameNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns field cannot be greater than the total number of columns enclosed within the label width value (label line)!.
        /// </summary>
        public static string ColumnsFieldCannotBeGreater {
            get {
                return ResourceManager.GetString("ColumnsFieldCannotBeGreater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Template.
        /// </summary>
        public static string CommonDeleteTemplate {
            get {
                return ResourceManager.GetString("CommonDeleteTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copies text on the opposite side of the label at the leading or trailing edge when a label has a special orientation property of either &apos;Folded&apos; or &apos;Flag label&apos;. For information, &lt;&lt;InternalLink&gt;&gt; click here &lt;&lt;/InternalLink&gt;&gt;..
        /// </summary>
        public static string CopiesTextWithSpecialOrientationFoldedFlagLabel {
            get {
                return ResourceManager.GetString("CopiesTextWithSpecialOrientationFoldedFlagLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The serial corner cannot be greater than the label height!.
        /// </summary>
        public static string CornerGreaterLabelHeight {
            get {
                return ResourceManager.GetString("CornerGreaterLabelHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The serial corner cannot be greater than the label width!.
        /// </summary>
        public static string CornerGreaterLabelWidth {
            get {
                return ResourceManager.GetString("CornerGreaterLabelWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check for the Correct EMBOSSER TYPE!.
        /// </summary>
        public static string CorrectedForEmbosser {
            get {
                return ResourceManager.GetString("CorrectedForEmbosser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Once you acknowledge that the printing has come out successfully, then it is recommended you create a box with the printed document. Do you want to create a box now?.
        /// </summary>
        public static string CreateBoxWithPrintedDocumentResponse {
            get {
                return ResourceManager.GetString("CreateBoxWithPrintedDocumentResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a new project.
        /// </summary>
        public static string CreateNewProject {
            get {
                return ResourceManager.GetString("CreateNewProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creates a specified number of copies of text (string) around the circumference of an article such as a wire &apos;wrapped  around the label; may specify even or custom positioning of the copies, which is useful when a wire may be twisted, or when other bind or different outlet options are not available..
        /// </summary>
        public static string CreatesMultipleCopiesOfTextToBeWrappedAroundCable {
            get {
                return ResourceManager.GetString("CreatesMultipleCopiesOfTextToBeWrappedAroundCable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define label markers and margins, and/or apply the defined values to labels in the current document..
        /// </summary>
        public static string DefineLabelMarginsApplyLabelsCurrentDocument {
            get {
                return ResourceManager.GetString("DefineLabelMarginsApplyLabelsCurrentDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Cell Content.
        /// </summary>
        public static string DeleteCellContent {
            get {
                return ResourceManager.GetString("DeleteCellContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Criterion.
        /// </summary>
        public static string DeleteCriterion {
            get {
                return ResourceManager.GetString("DeleteCriterion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Current Document.
        /// </summary>
        public static string DeleteCurrentDocument {
            get {
                return ResourceManager.GetString("DeleteCurrentDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected format will be removed from the library!.
        /// </summary>
        public static string DeleteFormat {
            get {
                return ResourceManager.GetString("DeleteFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Label.
        /// </summary>
        public static string DeleteLabel {
            get {
                return ResourceManager.GetString("DeleteLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Label Content.
        /// </summary>
        public static string DeleteLabelContent {
            get {
                return ResourceManager.GetString("DeleteLabelContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Media Type.
        /// </summary>
        public static string DeleteMediaType {
            get {
                return ResourceManager.GetString("DeleteMediaType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Object.
        /// </summary>
        public static string DeleteObject {
            get {
                return ResourceManager.GetString("DeleteObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Object Content.
        /// </summary>
        public static string DeleteObjectContent {
            get {
                return ResourceManager.GetString("DeleteObjectContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Printer Type.
        /// </summary>
        public static string DeletePrinterType {
            get {
                return ResourceManager.GetString("DeletePrinterType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected cell in the label field table will be cleared!.
        /// </summary>
        public static string DeleteSelectedCellContent {
            get {
                return ResourceManager.GetString("DeleteSelectedCellContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Selected Column/s.
        /// </summary>
        public static string DeleteSelectedColumns {
            get {
                return ResourceManager.GetString("DeleteSelectedColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Selected Label Content.
        /// </summary>
        public static string DeleteSelectedLabelContent {
            get {
                return ResourceManager.GetString("DeleteSelectedLabelContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string DeleteSelectedRows {
            get {
                return ResourceManager.GetString("DeleteSelectedRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Series Across Tables.
        /// </summary>
        public static string DeleteSeriesAcrossTables {
            get {
                return ResourceManager.GetString("DeleteSeriesAcrossTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Table.
        /// </summary>
        public static string DeleteTable {
            get {
                return ResourceManager.GetString("DeleteTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discard Unsaved Changes?.
        /// </summary>
        public static string DiscardUnsavedChanges {
            get {
                return ResourceManager.GetString("DiscardUnsavedChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View the properties of the current document..
        /// </summary>
        public static string DocumentPropertiesDescription {
            get {
                return ResourceManager.GetString("DocumentPropertiesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View the label elements or objects within this document.
        /// </summary>
        public static string DocumentPropertiesViewDescription {
            get {
                return ResourceManager.GetString("DocumentPropertiesViewDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An BRILARIX document with the entered file name already exists. Save with a different file name, or continue without saving?.
        /// </summary>
        public static string DocumentWithSuchNameAlreadyExists {
            get {
                return ResourceManager.GetString("DocumentWithSuchNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download and update formats.
        /// </summary>
        public static string DownloadUpdateFormats {
            get {
                return ResourceManager.GetString("DownloadUpdateFormats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BrilaRix Sign Generation Wizard.
        /// </summary>
        public static string EASY_MARKSignGenerationWizard {
            get {
                return ResourceManager.GetString("BRILARIXSignGenerationWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Embosser format data incorrect. Please check printer and ensure there are two different paper settings. Cancel current print, turn printer off, and then on again before making new attempt!.
        /// </summary>
        public static string EmbosserFormatDataIncorrect {
            get {
                return ResourceManager.GetString("EmbosserFormatDataIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EMBOSSER FORMATTED INCORRECTLY! CANCEL CURRENT PRINT; THEN TURN PRINTER OFF, THEN ON, THEN TRY AGAIN!.
        /// </summary>
        public static string EmbosserFormatIncorrectly {
            get {
                return ResourceManager.GetString("EmbosserFormatIncorrectly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No response from the embosser control program! Its window should be in the lower left corner of the monitor display, and with some versions it is possible to close the window by mistake..
        /// </summary>
        public static string EmbosserNoReponse {
            get {
                return ResourceManager.GetString("EmbosserNoReponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The ending column character must come alphabetically before (or be less than) the beginning column character!.
        /// </summary>
        public static string EndColumnShouldBeBetween07 {
            get {
                return ResourceManager.GetString("EndColumnShouldBeBetween07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The ending column character must come alphabetically before (or be less than) the beginning column character!.
        /// </summary>
        public static string EndColumnShouldBeBetween0F {
            get {
                return ResourceManager.GetString("EndColumnShouldBeBetween0F", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The ending column identifier must be a character!.
        /// </summary>
        public static string EndColumnShuldBeChar {
            get {
                return ResourceManager.GetString("EndColumnShuldBeChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The ending column identifier must be a number!.
        /// </summary>
        public static string EndColumnShuldBeNumber {
            get {
                return ResourceManager.GetString("EndColumnShuldBeNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter both a rack and rack to for the range..
        /// </summary>
        public static string EnterRackAndRackToForRange {
            get {
                return ResourceManager.GetString("EnterRackAndRackToForRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exclude Format From Update.
        /// </summary>
        public static string ExcludeFormatForUpdate {
            get {
                return ResourceManager.GetString("ExcludeFormatForUpdate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exit from the application?.
        /// </summary>
        public static string ExitFromApplication {
            get {
                return ResourceManager.GetString("ExitFromApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File cannot be  opened. Please check file name and path..
        /// </summary>
        public static string FileCannotBeOpened {
            get {
                return ResourceManager.GetString("FileCannotBeOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File format is wrong!.
        /// </summary>
        public static string FileFormatIsWrong {
            get {
                return ResourceManager.GetString("FileFormatIsWrong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Name  must equal document name..
        /// </summary>
        public static string FileNameMustEqual {
            get {
                return ResourceManager.GetString("FileNameMustEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This BRILARIX format is opened by another instance!.
        /// </summary>
        public static string FileOpenedInAnotherInstance {
            get {
                return ResourceManager.GetString("FileOpenedInAnotherInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File is too Big..
        /// </summary>
        public static string FileTooBig {
            get {
                return ResourceManager.GetString("FileTooBig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You should select both starting and ending column, even if you want to select the whole table..
        /// </summary>
        public static string FillStartAndStopColumn {
            get {
                return ResourceManager.GetString("FillStartAndStopColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The first column id must be less then the last column id!.
        /// </summary>
        public static string FirstColumnMoreThanLastColumn {
            get {
                return ResourceManager.GetString("FirstColumnMoreThanLastColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The first row number must be less then the last row number!.
        /// </summary>
        public static string FirstRowMoreThanLastRow {
            get {
                return ResourceManager.GetString("FirstRowMoreThanLastRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format margin left is less than printer&apos;s margin left!.
        /// </summary>
        public static string FormatMarginLewftLessThanPrintersMarginLeft {
            get {
                return ResourceManager.GetString("FormatMarginLewftLessThanPrintersMarginLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format margin top is less than printer&apos;s margin top!.
        /// </summary>
        public static string FormatMarginTopLessThanPrintersMarginTop {
            get {
                return ResourceManager.GetString("FormatMarginTopLessThanPrintersMarginTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format {0} isn&apos;t found!.
        /// </summary>
        public static string FormatNotFound {
            get {
                return ResourceManager.GetString("FormatNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format runs into bottom margin area!.
        /// </summary>
        public static string FormatRunIntoBottomMarginArea {
            get {
                return ResourceManager.GetString("FormatRunIntoBottomMarginArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format runs into right margin!.
        /// </summary>
        public static string FormatRunIntoRightMargin {
            get {
                return ResourceManager.GetString("FormatRunIntoRightMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The sum of format bottom margin, format label height,  will exceed the printer page bottom!.
        /// </summary>
        public static string FormatRunOffBottomPage {
            get {
                return ResourceManager.GetString("FormatRunOffBottomPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The sum of format left margin and number of columns multiplied by the label width exceeds page boundaries!.
        /// </summary>
        public static string FormatRunOffRightPageSide {
            get {
                return ResourceManager.GetString("FormatRunOffRightPageSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Formats and templates successfully exported!.
        /// </summary>
        public static string FormatsAndTemplatesSuccessfullyExported {
            get {
                return ResourceManager.GetString("FormatsAndTemplatesSuccessfullyExported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Formats and templates successfully imported!.
        /// </summary>
        public static string FormatsAndTemplatesSuccessfullyImported {
            get {
                return ResourceManager.GetString("FormatsAndTemplatesSuccessfullyImported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format width is larger than cassette width!.
        /// </summary>
        public static string FormatWidthLargerThanCassetteWidth {
            get {
                return ResourceManager.GetString("FormatWidthLargerThanCassetteWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A format with the name already exists!.
        /// </summary>
        public static string FormatWithSuchNameExist {
            get {
                return ResourceManager.GetString("FormatWithSuchNameExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image format not supported!.
        /// </summary>
        public static string ImageFormatNotSupported {
            get {
                return ResourceManager.GetString("ImageFormatNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Inserts a barcode with specified properties (data, style, height/size, border).
        /// </summary>
        public static string InsertsBarcodeWithSpecifiedProperties {
            get {
                return ResourceManager.GetString("InsertsBarcodeWithSpecifiedProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserts a PICT image from a selected file (can print and export as one color).
        /// </summary>
        public static string InsertsImageFromFile {
            get {
                return ResourceManager.GetString("InsertsImageFromFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserts a line with user-defined width and length, as well as line color..
        /// </summary>
        public static string InsertsLineWithSpecifiedProperties {
            get {
                return ResourceManager.GetString("InsertsLineWithSpecifiedProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserts an oval shape with user-defined height and width, as well as line and fill colors. .
        /// </summary>
        public static string InsertsOvalWithSpecifiedProperties {
            get {
                return ResourceManager.GetString("InsertsOvalWithSpecifiedProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserts a rectangle shape with user-defined height and width, as well as line and fill colors..
        /// </summary>
        public static string InsertsRectangleWithSpecifiedProperties {
            get {
                return ResourceManager.GetString("InsertsRectangleWithSpecifiedProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Imports data (range) from a spreadsheet to create individual labels on the current document; separated spreadsheet columns are linked to corresponding label fields, and any missing data is left blank..
        /// </summary>
        public static string InsertsSeparatedDataItemsFromFileIntoIndividualLabels {
            get {
                return ResourceManager.GetString("InsertsSeparatedDataItemsFromFileIntoIndividualLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserts a table with specified properties, and has a data series list as well as access to use different spreadsheet data..
        /// </summary>
        public static string InsertsTableWithSpecifiedProperties {
            get {
                return ResourceManager.GetString("InsertsTableWithSpecifiedProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserts a text string object with specified content and properties..
        /// </summary>
        public static string InsertsTextBoxWithSpecifiedProperties {
            get {
                return ResourceManager.GetString("InsertsTextBoxWithSpecifiedProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserts text of different user-defined sequences, e.g., incremental or decremental numbering..
        /// </summary>
        public static string InsertsTextWithDefinedSequenceOrPattern {
            get {
                return ResourceManager.GetString("InsertsTextWithDefinedSequenceOrPattern", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid color!.
        /// </summary>
        public static string InvalidColor {
            get {
                return ResourceManager.GetString("InvalidColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns value is invalid!.
        /// </summary>
        public static string InvalidColumnsNumber {
            get {
                return ResourceManager.GetString("InvalidColumnsNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excel data insert failed!.
        /// </summary>
        public static string InvalidExcelDataFiled {
            get {
                return ResourceManager.GetString("InvalidExcelDataFiled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format name is invalid!.
        /// </summary>
        public static string InvalidFormatName {
            get {
                return ResourceManager.GetString("InvalidFormatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid format name must be longer than 25 characters.
        /// </summary>
        public static string InvalidFormatNameMustBeLongerThan25 {
            get {
                return ResourceManager.GetString("InvalidFormatNameMustBeLongerThan25", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Margins!.
        /// </summary>
        public static string InvalidMargins {
            get {
                return ResourceManager.GetString("InvalidMargins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page rows value is invalid!.
        /// </summary>
        public static string InvalidPageRowsNumber {
            get {
                return ResourceManager.GetString("InvalidPageRowsNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid serial No!.
        /// </summary>
        public static string InvalidSerialNumber {
            get {
                return ResourceManager.GetString("InvalidSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid specified rack range!.
        /// </summary>
        public static string InvalidSpecifiedRackRange {
            get {
                return ResourceManager.GetString("InvalidSpecifiedRackRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keep New.
        /// </summary>
        public static string KeepNew {
            get {
                return ResourceManager.GetString("KeepNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The label height is less than the page height.
        /// </summary>
        public static string LabelHeightLessPageHeight {
            get {
                return ResourceManager.GetString("LabelHeightLessPageHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define label margins and sequential/continuous label markers (start, stop, skip), and apply to new labels in the document..
        /// </summary>
        public static string LabelMarginsViewDescription {
            get {
                return ResourceManager.GetString("LabelMarginsViewDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The label width is less than the page width.
        /// </summary>
        public static string LabelWidthLessPageWidth {
            get {
                return ResourceManager.GetString("LabelWidthLessPageWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Length Less than.
        /// </summary>
        public static string LengthLessThan {
            get {
                return ResourceManager.GetString("LengthLessThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Length More than.
        /// </summary>
        public static string LengthMoreThan {
            get {
                return ResourceManager.GetString("LengthMoreThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Length must equal.
        /// </summary>
        public static string LengthNotEqual {
            get {
                return ResourceManager.GetString("LengthNotEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage your favorites.
        /// </summary>
        public static string ManageYourFavorites {
            get {
                return ResourceManager.GetString("ManageYourFavorites", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Media Type Field(s) Required!.
        /// </summary>
        public static string MediaTypeFieldRequired {
            get {
                return ResourceManager.GetString("MediaTypeFieldRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A media type with the name already exists!.
        /// </summary>
        public static string MediaTypeNameExist {
            get {
                return ResourceManager.GetString("MediaTypeNameExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Media type not found!.
        /// </summary>
        public static string MediaTypeNotFound {
            get {
                return ResourceManager.GetString("MediaTypeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value is not allowed because it is being referenced by one or more formats!.
        /// </summary>
        public static string MediaTypeReferinceError {
            get {
                return ResourceManager.GetString("MediaTypeReferinceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some fonts used within the document are not installed on your system. These may be replaced with a default font, or you may want to install the missing font(s) to exactly match this file presentation..
        /// </summary>
        public static string MissingFontsWarning {
            get {
                return ResourceManager.GetString("MissingFontsWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No printer cassette loaded in the printer!.
        /// </summary>
        public static string MPNoCassetteDetected {
            get {
                return ResourceManager.GetString("MPNoCassetteDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No printer cassette selected or loaded in the this application!.
        /// </summary>
        public static string MPNoCassetteLoaded {
            get {
                return ResourceManager.GetString("MPNoCassetteLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Printer model not found!.
        /// </summary>
        public static string MPPrinterTypeNotFound {
            get {
                return ResourceManager.GetString("MPPrinterTypeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Printing Aborted!.
        /// </summary>
        public static string MPPrintingAborted {
            get {
                return ResourceManager.GetString("MPPrintingAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Cannot be Changed!.
        /// </summary>
        public static string NameCannotBeChanged {
            get {
                return ResourceManager.GetString("NameCannotBeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Field is Required!.
        /// </summary>
        public static string NameFieldRequired {
            get {
                return ResourceManager.GetString("NameFieldRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate to the first label on the first page..
        /// </summary>
        public static string NavigateFirstLabelDocument {
            get {
                return ResourceManager.GetString("NavigateFirstLabelDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate to the first document page..
        /// </summary>
        public static string NavigateFirstPageDocument {
            get {
                return ResourceManager.GetString("NavigateFirstPageDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate to the last label on the last page..
        /// </summary>
        public static string NavigateLastLabelDocument {
            get {
                return ResourceManager.GetString("NavigateLastLabelDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate to the last document page..
        /// </summary>
        public static string NavigateLastPageDocument {
            get {
                return ResourceManager.GetString("NavigateLastPageDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate to the next label in the document..
        /// </summary>
        public static string NavigateNextLabel {
            get {
                return ResourceManager.GetString("NavigateNextLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate one document page forward..
        /// </summary>
        public static string NavigateNextPage {
            get {
                return ResourceManager.GetString("NavigateNextPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate to the preceding label in the document..
        /// </summary>
        public static string NavigatePrecedingLabel {
            get {
                return ResourceManager.GetString("NavigatePrecedingLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate one document page back..
        /// </summary>
        public static string NavigatePrecedingPage {
            get {
                return ResourceManager.GetString("NavigatePrecedingPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No results found!.
        /// </summary>
        public static string NoResultsFound {
            get {
                return ResourceManager.GetString("NoResultsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Opening Selected File!.
        /// </summary>
        public static string OpenFileError {
            get {
                return ResourceManager.GetString("OpenFileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The optimal number of formats in the list;  &apos;high contrast&apos;, &apos;print to black&apos; and &apos;thick&apos; is expected to make some printouts darker..
        /// </summary>
        public static string OptimalFormatNumbers {
            get {
                return ResourceManager.GetString("OptimalFormatNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Or.
        /// </summary>
        public static string Or {
            get {
                return ResourceManager.GetString("Or", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An BRILARIX format with that name already exists. Overwrite or keep old and new with a different name?.
        /// </summary>
        public static string OverwriteFormatWithSuchName {
            get {
                return ResourceManager.GetString("OverwriteFormatWithSuchName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prevents changes to document properties (other than data entries or others that are not locked).
        /// </summary>
        public static string PreventChangesCertainDocumentPropertiesAndLockedContent {
            get {
                return ResourceManager.GetString("PreventChangesCertainDocumentPropertiesAndLockedContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Prevents unintended modification of objects.
        /// </summary>
        public static string PreventsUnintendedModificationObjects {
            get {
                return ResourceManager.GetString("PreventsUnintendedModificationObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel current print, turn printer off, and then on again before making new attempt!.
        /// </summary>
        public static string PrinterErrorUseAnotherOne {
            get {
                return ResourceManager.GetString("PrinterErrorUseAnotherOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Printer Type Field(s) Required!.
        /// </summary>
        public static string PrinterTypeFieldRequired {
            get {
                return ResourceManager.GetString("PrinterTypeFieldRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A printer type with the name already exists!.
        /// </summary>
        public static string PrinterTypeNameExist {
            get {
                return ResourceManager.GetString("PrinterTypeNameExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Printer type not found!.
        /// </summary>
        public static string PrinterTypeNotFound {
            get {
                return ResourceManager.GetString("PrinterTypeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value is not allowed because it is being referenced by one or more formats!.
        /// </summary>
        public static string PrinterTypeReferinceError {
            get {
                return ResourceManager.GetString("PrinterTypeReferinceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Will a page printout will exceed the printer page lower boundary, with portions not being printed?.
        /// </summary>
        public static string PrintingOverflow {
            get {
                return ResourceManager.GetString("PrintingOverflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prints the currently active document..
        /// </summary>
        public static string PrintsCurrentActiveDocument {
            get {
                return ResourceManager.GetString("PrintsCurrentActiveDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your current label format will exceed printer page lower boundary, possibly resulting in partial label printouts. Modify format?.
        /// </summary>
        public static string PrintWithOverflowAlert {
            get {
                return ResourceManager.GetString("PrintWithOverflowAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This project is created with higher application version! Try to update your application to newest version!.
        /// </summary>
        public static string ProjectAppHigherVersion {
            get {
                return ResourceManager.GetString("ProjectAppHigherVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save the file only for applications with compatible or higher version?.
        /// </summary>
        public static string ProjectHigherVersionSaveWarning {
            get {
                return ResourceManager.GetString("ProjectHigherVersionSaveWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Every BRILARIX project file requires at least one document!.
        /// </summary>
        public static string ProjectMustHaveDocument {
            get {
                return ResourceManager.GetString("ProjectMustHaveDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please insert the media type into your printer..
        /// </summary>
        public static string ProperMediaIntoPrinter {
            get {
                return ResourceManager.GetString("ProperMediaIntoPrinter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select cabinet and rack id&apos;s!.
        /// </summary>
        public static string RackCabinetSelectionGridMessage {
            get {
                return ResourceManager.GetString("RackCabinetSelectionGridMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter the starting and ending range of rack identifiers. This will apply to each selected cabinet id..
        /// </summary>
        public static string RackRangeSelection {
            get {
                return ResourceManager.GetString("RackRangeSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The repeat height  is greater than the page height.
        /// </summary>
        public static string RepeatHeightGreaterPageHeight {
            get {
                return ResourceManager.GetString("RepeatHeightGreaterPageHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The repeat height is less than the page height.
        /// </summary>
        public static string RepeatHeightLessPageHeight {
            get {
                return ResourceManager.GetString("RepeatHeightLessPageHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The repeat width  is less than the page width.
        /// </summary>
        public static string RepeatWidthLessPageWidth {
            get {
                return ResourceManager.GetString("RepeatWidthLessPageWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The repeat width is greater than the page width.
        /// </summary>
        public static string RepeatWidthtGreaterPageWidth {
            get {
                return ResourceManager.GetString("RepeatWidthtGreaterPageWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Re-saves the file with the current name and location..
        /// </summary>
        public static string ReSavesTheFileWithCurrentNameLocation {
            get {
                return ResourceManager.GetString("ReSavesTheFileWithCurrentNameLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enlarges, relocates, and/or resizes the selected objects to fill, not overflow, and fit into the margins of the active (or used) label area..
        /// </summary>
        public static string ResizeRelocateSelectedObjectsToFillAndFitVisibleLabelSpace {
            get {
                return ResourceManager.GetString("ResizeRelocateSelectedObjectsToFillAndFitVisibleLabelSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The configuration change requires restart of the application before the changes can be applied.
        /// </summary>
        public static string RestartApplicationForNewLanguageConfiguration {
            get {
                return ResourceManager.GetString("RestartApplicationForNewLanguageConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reverses the order of text strings relative to other adjacent text strings, e.g., making the first and second string the second and first strings, respectively..
        /// </summary>
        public static string ReverseOrderTextStringsRelativeToOtherAdjacentTextStrings {
            get {
                return ResourceManager.GetString("ReverseOrderTextStringsRelativeToOtherAdjacentTextStrings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rows value cannot be greater than the total labels number on a label sheet!.
        /// </summary>
        public static string RowsCannotBeGreater {
            get {
                return ResourceManager.GetString("RowsCannotBeGreater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save changes and close the current file before closing this file..
        /// </summary>
        public static string SaveAndCloseCurrentFile {
            get {
                return ResourceManager.GetString("SaveAndCloseCurrentFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saves the current document properties as an BRILARIX format in the library..
        /// </summary>
        public static string SaveCurrentDocumentPropertiesAsLibraryFormat {
            get {
                return ResourceManager.GetString("SaveCurrentDocumentPropertiesAsLibraryFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saves the file with a new name and location..
        /// </summary>
        public static string SaveFileWithNewNameLocation {
            get {
                return ResourceManager.GetString("SaveFileWithNewNameLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save the selected label content for future use..
        /// </summary>
        public static string SaveSelectedLabelContentForFutureUse {
            get {
                return ResourceManager.GetString("SaveSelectedLabelContentForFutureUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Series.
        /// </summary>
        public static string SaveSeries {
            get {
                return ResourceManager.GetString("SaveSeries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This BRILARIX file is locked, so your current project changes cannot get saved in the file!.
        /// </summary>
        public static string SavingLockedFile {
            get {
                return ResourceManager.GetString("SavingLockedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a favorite format to create a new document.
        /// </summary>
        public static string SelectFavoriteFormatForAddingDocument {
            get {
                return ResourceManager.GetString("SelectFavoriteFormatForAddingDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a favorite template to create a new document.
        /// </summary>
        public static string SelectFavoriteTemplateForAddingDocument {
            get {
                return ResourceManager.GetString("SelectFavoriteTemplateForAddingDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Printer Type.
        /// </summary>
        public static string SelectPrinterType {
            get {
                return ResourceManager.GetString("SelectPrinterType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Series Count is more than 10000..
        /// </summary>
        public static string SeriesCountMoreThan10000 {
            get {
                return ResourceManager.GetString("SeriesCountMoreThan10000", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your printed materials might be disposable, recyclable, or can be printed on both sides to save paper (which would ideally be done so the user can read sequentially, from the front, without turning over the pages)!.
        /// </summary>
        public static string SingleSidedConfirmation {
            get {
                return ResourceManager.GetString("SingleSidedConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Split Series.
        /// </summary>
        public static string SplitSeries {
            get {
                return ResourceManager.GetString("SplitSeries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EXTERNAL SPREADSHEET NOT FOUND! CHECK SPREADSHEET LINKS TAB OR RE-INSERT TABLE OBJECT!.
        /// </summary>
        public static string SpreadsheetNotFound {
            get {
                return ResourceManager.GetString("SpreadsheetNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The starting column character must come alphabetically before  (or be less than) the ending column character!.
        /// </summary>
        public static string StartColumnShouldBeBetween07 {
            get {
                return ResourceManager.GetString("StartColumnShouldBeBetween07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The starting column character must come alphabetically before  (or be less than) the ending column character!.
        /// </summary>
        public static string StartColumnShouldBeBetween0F {
            get {
                return ResourceManager.GetString("StartColumnShouldBeBetween0F", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The starting column identifier must be a character!.
        /// </summary>
        public static string StartColumnShuldBeChar {
            get {
                return ResourceManager.GetString("StartColumnShuldBeChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  The starting column identifier must be a number!.
        /// </summary>
        public static string StartColumnShuldBeNumber {
            get {
                return ResourceManager.GetString("StartColumnShuldBeNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully activated!.
        /// </summary>
        public static string SuccessfullyActivated {
            get {
                return ResourceManager.GetString("SuccessfullyActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switching to a different printer type will change current cassette width. It is recommended to first delete the current document before changing printer types..
        /// </summary>
        public static string SwitchToNewPrinterTypeConfirm {
            get {
                return ResourceManager.GetString("SwitchToNewPrinterTypeConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to     Cancel current print, turn printer off, and then on again before making new attempt!.
        /// </summary>
        public static string SwithEmbosserType {
            get {
                return ResourceManager.GetString("SwithEmbosserType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System features are translated dynamically before application starts, and certain parts of it require restart.
        /// </summary>
        public static string SystemFeaturesAreTranslatedAfterApplicationRestarts {
            get {
                return ResourceManager.GetString("SystemFeaturesAreTranslatedAfterApplicationRestarts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format Name already is used by a system format!.
        /// </summary>
        public static string SystemFormatNameAlreadyExist {
            get {
                return ResourceManager.GetString("SystemFormatNameAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System media types cannot be changed!.
        /// </summary>
        public static string SystemMediaTypeCannotBeChanged {
            get {
                return ResourceManager.GetString("SystemMediaTypeCannotBeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System media types cannot be deleted!.
        /// </summary>
        public static string SystemMediaTypeCannotBeDeleted {
            get {
                return ResourceManager.GetString("SystemMediaTypeCannotBeDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template Name already is used by a system format!.
        /// </summary>
        public static string SystemTemplateNameAlreadyExist {
            get {
                return ResourceManager.GetString("SystemTemplateNameAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A template with the name already exists!.
        /// </summary>
        public static string TemplateNameAlreadyExist {
            get {
                return ResourceManager.GetString("TemplateNameAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to no installed printer in your system has this type; check the printer drivers installed on your system, e.g., DYMO LabelWriter or Brother P-Touch models..
        /// </summary>
        public static string ThereNoInstalledPrinter {
            get {
                return ResourceManager.GetString("ThereNoInstalledPrinter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Optional Identifiers.
        /// </summary>
        public static string TiaIncludeOptionalIdentifiers {
            get {
                return ResourceManager.GetString("TiaIncludeOptionalIdentifiers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check labels font-size!.
        /// </summary>
        public static string TooLargeLabelFontSize {
            get {
                return ResourceManager.GetString("TooLargeLabelFontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trial license expired!!.
        /// </summary>
        public static string TrialLicenseExpired {
            get {
                return ResourceManager.GetString("TrialLicenseExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a pair of objects in the list that have the same data, which matches an opposite side object label, with data printed on both sides..
        /// </summary>
        public static string TwoSidedPrintSameForGroup {
            get {
                return ResourceManager.GetString("TwoSidedPrintSameForGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select data matching files, which will be included in two-sided printing series..
        /// </summary>
        public static string TwoSidedPrintSameForSeries {
            get {
                return ResourceManager.GetString("TwoSidedPrintSameForSeries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Either labels and data for series printing are unlinked or format has errors. A spreadsheet cell may have been deleted or column name changed, or a page of labels created in the application has no column header to automatically update content..
        /// </summary>
        public static string UnlinkedSeriesOrDataWarning {
            get {
                return ResourceManager.GetString("UnlinkedSeriesOrDataWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please check used fonts because they support only one encoding type.
        /// </summary>
        public static string UnsupportedFontType {
            get {
                return ResourceManager.GetString("UnsupportedFontType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning!.
        /// </summary>
        public static string UnsupportedProjectVersionCaption {
            get {
                return ResourceManager.GetString("UnsupportedProjectVersionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upgrade application formats.
        /// </summary>
        public static string UpgradeApplicationFormats {
            get {
                return ResourceManager.GetString("UpgradeApplicationFormats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Pre-determined Sign Templates.
        /// </summary>
        public static string UsePre_determinedSignTemplates {
            get {
                return ResourceManager.GetString("UsePre-determinedSignTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The check barcode option is enabled only if there are 2 and more barcode label objects on a label!.
        /// </summary>
        public static string ValidationBarcodeTooltip {
            get {
                return ResourceManager.GetString("ValidationBarcodeTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please manually enter a value betwwen.
        /// </summary>
        public static string ValueRange {
            get {
                return ResourceManager.GetString("ValueRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your version file has more recent formats than the ones installed in your application!.
        /// </summary>
        public static string VersionFormatsNewest {
            get {
                return ResourceManager.GetString("VersionFormatsNewest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View and change formatting properties for the current document.
        /// </summary>
        public static string ViewChangeFormattingPropertiesForCurrentDocument {
            get {
                return ResourceManager.GetString("ViewChangeFormattingPropertiesForCurrentDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View and change settings for the selected object..
        /// </summary>
        public static string ViewChangeSettingsForSelectedObject {
            get {
                return ResourceManager.GetString("ViewChangeSettingsForSelectedObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View, edit, and create formats or templates for your user library..
        /// </summary>
        public static string ViewEditAndCreateFormatsLibrary {
            get {
                return ResourceManager.GetString("ViewEditAndCreateFormatsLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please wait.. It can take up to 30 seconds. .
        /// </summary>
        public static string WaitIntimeUpdating {
            get {
                return ResourceManager.GetString("WaitIntimeUpdating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No barcode label has input data entered for all or some of the selected print group barcodes. Therefore, the wire marker mode cannot be applied..
        /// </summary>
        public static string WiremarkerModeCannotBeApplied {
            get {
                return ResourceManager.GetString("WiremarkerModeCannotBeApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WMF to BMP convert error!.
        /// </summary>
        public static string WmfConvertError {
            get {
                return ResourceManager.GetString("WmfConvertError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong size of font to fit into selected label format!.
        /// </summary>
        public static string WrongFontSize {
            get {
                return ResourceManager.GetString("WrongFontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your version file format is wrong! Please download one from the support page..
        /// </summary>
        public static string WrongVersionFileFormat {
            get {
                return ResourceManager.GetString("WrongVersionFileFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to save current file and open another BRILARIX file?.
        /// </summary>
        public static string YesNoConfirmation {
            get {
                return ResourceManager.GetString("YesNoConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration saved:{0}.
        /// </summary>
        public static string ConfigurationSaved {
            get {
                return ResourceManager.GetString("ConfigurationSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ConnectionSuccessful.
        /// </summary>
        public static string ConnectionSuccessful {
            get {
                return ResourceManager.GetString("ConnectionSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ConnectionUnSuccessful.
        /// </summary>
        public static string ConnectionUnSuccessful {
            get {
                return ResourceManager.GetString("ConnectionUnSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DataSourceFallbackUsed.
        /// </summary>
        public static string DataSourceFallbackUsed {
            get {
                return ResourceManager.GetString("DataSourceFallbackUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DatabaseAuthenticationFailed.
        /// </summary>
        public static string DatabaseAuthenticationFailed {
            get {
                return ResourceManager.GetString("DatabaseAuthenticationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DatabaseNetworkError.
        /// </summary>
        public static string DatabaseNetworkError {
            get {
                return ResourceManager.GetString("DatabaseNetworkError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DatabaseObjectNotFound.
        /// </summary>
        public static string DatabaseObjectNotFound {
            get {
                return ResourceManager.GetString("DatabaseObjectNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DatabaseServerNotFound.
        /// </summary>
        public static string DatabaseServerNotFound {
            get {
                return ResourceManager.GetString("DatabaseServerNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DatabaseTimeout.
        /// </summary>
        public static string DatabaseTimeout {
            get {
                return ResourceManager.GetString("DatabaseTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unexpected database error: {0}.
        /// </summary>
        public static string DatabaseUnexpectedError {
            get {
                return ResourceManager.GetString("DatabaseUnexpectedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FailedToLoad.
        /// </summary>
        public static string FailedToLoad {
            get {
                return ResourceManager.GetString("FailedToLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to InvalidSessionFile.
        /// </summary>
        public static string InvalidSessionFile {
            get {
                return ResourceManager.GetString("InvalidSessionFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NoData.
        /// </summary>
        public static string NoData {
            get {
                return ResourceManager.GetString("NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NoFallbackDataAvailable.
        /// </summary>
        public static string NoFallbackDataAvailable {
            get {
                return ResourceManager.GetString("NoFallbackDataAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SessionFileNotFound.
        /// </summary>
        public static string SessionFileNotFound {
            get {
                return ResourceManager.GetString("SessionFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source file not found: {0}.
        /// </summary>
        public static string SourceFileNotFound {
            get {
                return ResourceManager.GetString("SourceFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UnsupportedSessionVersion.
        /// </summary>
        public static string UnsupportedSessionVersion {
            get {
                return ResourceManager.GetString("UnsupportedSessionVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PDFNoTables.
        /// </summary>
        public static string PDFNoTables {
            get {
                return ResourceManager.GetString("PDFNoTables", resourceCulture);
            }
        }
    }
}

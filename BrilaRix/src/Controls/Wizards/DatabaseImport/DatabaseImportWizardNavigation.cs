using BrilaRix.Model.Wizard;

namespace BrilaRix.Controls.Wizards.DatabaseImport
{
    /// <summary>
    /// Maps the current wizard page index to the next page index for each database provider.
    /// </summary>
    internal class DatabaseImportWizardNavigation
    {
        /// <summary>
        /// Providers without a case, and unknown page indexes, return 0: no page is named, and the
        /// wizard goes on to the following page.
        /// </summary>
        public static int GetDatabaseImportNextPage(int currentIndex, DatabaseProvider dbProvider, bool useWizard)
        {
            // Stays 0 when the provider has no case below.
            var nextPage = 0; 

            switch(dbProvider) 
            {
                case DatabaseProvider.SqlServer:
                case DatabaseProvider.Oracle: 
                    nextPage = GetDatabaseImportNextPageDefault(currentIndex, useWizard);
                    break;

                case DatabaseProvider.Access:
                    nextPage = GetDatabaseImportNextPageAccess(currentIndex, useWizard);
                    break;
            }
           
            return nextPage;
        }

        #region Helpers

        /// <summary>
        /// Page layout: 1 chooses between the guided route 1→3→4→5 and the hand-written SQL route
        /// 1→2→5; both end with 5→6.
        /// </summary>
        private static int GetDatabaseImportNextPageDefault(int currentIndex, bool useWizard)
        {
            switch (currentIndex)
            {
                case (1):
                    //check user preference
                    if (useWizard)
                        return 3;//SelectTablesForQuery
                    else
                        return 2; //Write SQL Query

                case (2): 
                case (4): 
                    return 5; //ColumnMapping

                case (3):
                    // Page 3 always leads to 4 before column mapping.
                    return 4;

                case (5):
                    return 6; //Import Options

                default: 
                    return 0;
            }
        }


        /// <summary>
        /// Access is same as default but without the Specify Server page
        /// </summary>
        /// <param name="currentIndex"></param>
        /// <param name="useWizard"></param>
        /// <returns></returns>
        private static int GetDatabaseImportNextPageAccess(int currentIndex, bool useWizard)
        {
            // Same routes shifted down by one: 0→2→3→4 guided, 0→1→4 hand-written SQL, then 4→5.
            switch (currentIndex)
            {
                case (0):
                    //check user preference
                    if (useWizard)
                        return 2;//SelectTablesForQuery
                    else
                        return 1; //Write SQL Query

                case (1):
                case (3): 
                    return 4; //ColumnMapping

                case (2):
                    return 3;

                case (4):
                    return 5; //Import Options

                default:
                    return 0;
            }
        }
        #endregion
    }
}

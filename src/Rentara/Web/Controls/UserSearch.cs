/*
 * Renders a user search form and, on request, a table of the users that match it.
 * CreateChildControls builds a wrapper panel with five text boxes and a button, plus a hidden
 * result panel. The button calls Search, which reads the boxes and asks FindUsers to filter either
 * a copy of SearchUserList or every user from the repository. Search then loads attributes, sorts
 * by display name and writes an HTML table into the result panel. Columns come from a
 * comma-separated list of names, each resolved first as an NBUser property by reflection and
 * otherwise as a user attribute. BeforeSearch and AfterSearch let the page follow each search, and
 * an AfterSearch handler can stop the table from being built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using Rentara.Domain;
using Rentara.Repository;
using Rentara.Infrastructure;
using System.Drawing;
using System.Data;

namespace Rentara.Web.Controls
{
    /// <summary>
    /// The styling and text settings are plain fields with defaults. They are read only when
    /// CreateChildControls or Search runs, so a change takes effect at the next call to one of
    /// them.
    /// </summary>
    public class UserSearch : CompositeControl
    {

        #region Delegates

        public delegate void SearchDelegate(object sender, EventArgs e);

        /// <summary>
        /// Handlers receive the filtered and sorted user list through UserSearchResultEventArgs.
        /// </summary>
        public delegate void SearchResultDelegate(object sender, UserSearchResultEventArgs e);

        #endregion Delegates

        #region Events

        /// <summary>
        /// Raised at the very start of Search, before any text box is read, so it fires even when
        /// the search later fails.
        /// </summary>
        public event SearchDelegate BeforeSearch;
        /// <summary>
        /// Raised after filtering, attribute loading and sorting. If a handler sets CancelTable,
        /// Search returns before building the table and leaves pnlResult as it was.
        /// </summary>
        public event SearchResultDelegate AfterSearch;

        #endregion Events

        #region Members

        // Search Panel
        private string m_searchPanelBorderWidth = "0px";
        private BorderStyle m_searchPanelBorderStyle = BorderStyle.None;
        private string m_searchPanelBorderColor = "Black";
        private string m_searchPanelLabelCssClass = "pubr1";
        private string m_searchPanelTextBoxCssClass = "pubbrodtext1";
        private string m_searchPanelButtonCssClass = "pubbrodtext1";
        private string m_searchPanelDisplayNameText = "Display name";
        private string m_searchPanelFirstNameText = "First name";
        private string m_searchPanelLastNameText = "Last name";
        private string m_searchPanelUserNameText = "User name";
        private string m_searchPanelAllText = "All";
        /// <summary>
        /// When true, every label text ends with a line break, so each label sits above its text
        /// box; when false, labels and boxes run inline.
        /// </summary>
        private bool m_searchPanelDisplayOnTwoRows = true;
        private string m_searchPanelBackColor = "Transparent";

        // Result Panel
        private string m_resultPanelLabelCssClass = string.Empty; // Unused old property. Use ResultPanelCellCssClass instead.
        private string m_resultPanelLinkCssClass = "pubr1";
        private string m_resultPanelLinkText = "View";

        private string m_searchPanelButtonText = "Search";

        /// <summary>
        /// Comma-separated column names, each either a public NBUser property or an attribute name.
        /// Names are not trimmed, so "DisplayName, Email" yields the name " Email", leading space
        /// included.
        /// </summary>
        private string m_resultPanelUserProperties = "DisplayName";
        private bool m_resultPanelHeadersAreVisible = true;
        /// <summary>
        /// Comma-separated header texts. They are matched to columns by position only, and no
        /// header is produced for the view-link column.
        /// </summary>
        private string m_resultPanelHeaders = string.Empty;

        /// <summary>
        /// Control ID that Search assigns to the result panel's DefaultButton, only when it is
        /// non-empty.
        /// </summary>
        private string m_resultPanelDefaultButton = string.Empty;

        private string m_resultPanelTableCssClass = "resultTable";
        private string m_resultPanelHeaderRowCssClass = "resultRow";
        private string m_resultPanelHeaderCellCssClass = "resultCell";
        private string m_resultPanelRowCssClass = "resultRow";
        private string m_resultPanelRowAltCssClass = "resultRow";
        private string m_resultPanelCellCssClass = "resultCell";
        private string m_resultPanelCellAltCssClass = "resultCell";
        
        private string m_resultCountCssClass = "pubr1";
        /// <summary>
        /// Composite format for the footer, where {0} is the number of user rows written.
        /// </summary>
        private string m_resultCountFormatString = "{0} hit(s)";

        /// <summary>
        /// Composite format placed in each view link's onclick attribute, with {0} replaced by the
        /// user's Id. For example, "openUser({0})" with Id 42 gives onclick="openUser(42)". Literal
        /// braces in the script must be doubled.
        /// </summary>
        private string m_searchResultClientClick = String.Empty;

        /// <summary>
        /// Prefix of each view link. "?userId=" and the Id are appended directly, so the value is
        /// expected to end before any query string.
        /// </summary>
        private string m_userProfileURL;
        /// <summary>
        /// Parsed into a Unit for the wrapper panel's width.
        /// </summary>
        private string m_searchPanelWidth;
       
        /// <summary>
        /// When set, searches filter a fresh copy of this list instead of loading all users from
        /// the repository.
        /// </summary>
        private NBUserList m_searchUserList;

        #endregion Members

        #region Properties

        public string UserProfileURL
        {
            get { return m_userProfileURL; }
            set { m_userProfileURL = value; }
        }

        public string SearchPanelWidth
        {
            get { return m_searchPanelWidth; }
            set { m_searchPanelWidth = value; }
        }

        public string SearchPanelBorderWidth
        {
            get { return m_searchPanelBorderWidth; }
            set { m_searchPanelBorderWidth = value; }
        }

        public BorderStyle SearchPanelBorderStyle
        {
            get { return m_searchPanelBorderStyle; }
            set { m_searchPanelBorderStyle = value; }
        }

        public string SearchPanelBorderColor
        {
            get { return m_searchPanelBorderColor; }
            set { m_searchPanelBorderColor = value; }
        }

        public string SearchPanelLabelCssClass
        {
            get { return m_searchPanelLabelCssClass; }
            set { m_searchPanelLabelCssClass = value; }
        }

        public string SearchPanelTextBoxCssClass
        {
            get { return m_searchPanelTextBoxCssClass; }
            set { m_searchPanelTextBoxCssClass = value; }
        }

        public string SearchPanelButtonCssClass
        {
            get { return m_searchPanelButtonCssClass; }
            set { m_searchPanelButtonCssClass = value; }
        }

        public string SearchPanelDisplayNameText
        {
            get { return m_searchPanelDisplayNameText; }
            set { m_searchPanelDisplayNameText = value; }
        }

        public string SearchPanelFirstNameText
        {
            get { return m_searchPanelFirstNameText; }
            set { m_searchPanelFirstNameText = value; }
        }

        public string SearchPanelLastNameText
        {
            get { return m_searchPanelLastNameText; }
            set { m_searchPanelLastNameText = value; }
        }

        public string SearchPanelUserNameText
        {
            get { return m_searchPanelUserNameText; }
            set { m_searchPanelUserNameText = value; }
        }

        public string SearchPanelAllText
        {
            get { return m_searchPanelAllText; }
            set { m_searchPanelAllText = value; }
        }

        public bool SearchPanelDisplayOnTwoRows
        {
            get { return m_searchPanelDisplayOnTwoRows; }
            set { m_searchPanelDisplayOnTwoRows = value; }
        }

        public string SearchPanelBackColor
        {
            get { return m_searchPanelBackColor; }
            set { m_searchPanelBackColor = value; }
        }

        [Obsolete("Use ResultPanelCellCssClass instead", true)]
        public string ResultPanelLabelCssClass
        {
            get { return m_resultPanelLabelCssClass; }
        }

        public string ResultPanelLinkCssClass
        {
            get { return m_resultPanelLinkCssClass; }
            set { m_resultPanelLinkCssClass = value; }
        }

        public string ResultPanelLinkText
        {
            get { return m_resultPanelLinkText; }
            set { m_resultPanelLinkText = value; }
        }

        public string SearchPanelButtonText
        {
            get { return m_searchPanelButtonText; }
            set { m_searchPanelButtonText = value; }
        }

        public string ResultPanelUserProperties
        {
            get { return m_resultPanelUserProperties; }
            set { m_resultPanelUserProperties = value; }
        }

        public bool ResultPanelHeadersAreVisible
        {
            get { return m_resultPanelHeadersAreVisible; }
            set { m_resultPanelHeadersAreVisible = value; }
        }

        public string ResultPanelHeaders
        {
            get { return m_resultPanelHeaders; }
            set { m_resultPanelHeaders = value; }
        }

        public string ResultPanelDefaultButton
        {
            get { return m_resultPanelDefaultButton; }
            set { m_resultPanelDefaultButton = value; }
        }

        public string ResultPanelTableCssClass
        {
            get { return m_resultPanelTableCssClass; }
            set { m_resultPanelTableCssClass = value; }
        }

        public string ResultPanelHeaderRowCssClass
        {
            get { return m_resultPanelHeaderRowCssClass; }
            set { m_resultPanelHeaderRowCssClass = value; }
        }

        public string ResultPanelHeaderCellCssClass
        {
            get { return m_resultPanelHeaderCellCssClass; }
            set { m_resultPanelHeaderCellCssClass = value; }
        }

        public string ResultPanelRowCssClass
        {
            get { return m_resultPanelRowCssClass; }
            set { m_resultPanelRowCssClass = value; }
        }

        public string ResultPanelRowAltCssClass
        {
            get { return m_resultPanelRowAltCssClass; }
            set { m_resultPanelRowAltCssClass = value; }
        }

        public string ResultPanelCellCssClass
        {
            get { return m_resultPanelCellCssClass; }
            set { m_resultPanelCellCssClass = value; }
        }

        public string ResultPanelCellAltCssClass
        {
            get { return m_resultPanelCellAltCssClass; }
            set { m_resultPanelCellAltCssClass = value; }
        }
        
        public NBUserList SearchUserList
        {
            get { return m_searchUserList; }
            set { m_searchUserList = value; }
        }

        /// <summary>
        /// An even index selects the alternate class when that class is non-empty. So row 0 gets
        /// ResultPanelRowAltCssClass and row 1 gets ResultPanelRowCssClass. An empty alternate
        /// class makes every row use the normal class. With the defaults both classes are
        /// "resultRow", so rows look the same until one of them is changed.
        /// </summary>
        public string GetCurrentRowCss(int count)
        {
            if (count % 2 == 0 && !string.IsNullOrEmpty(ResultPanelRowAltCssClass))
            {
                return ResultPanelRowAltCssClass;
            }
            return ResultPanelRowCssClass;
        }

        /// <summary>
        /// Same even/odd rule as GetCurrentRowCss, applied to cell classes. The default values are
        /// both "resultCell".
        /// </summary>
        public string GetCurrentCellCss(int count)
        {
            if (count % 2 == 0 && !string.IsNullOrEmpty(ResultPanelCellAltCssClass))
            {
                return ResultPanelCellAltCssClass;
            }
            return ResultPanelCellCssClass;
        }

        public string ResultCountCssClass
        {
            get { return m_resultCountCssClass; }
            set { m_resultCountCssClass = value; }
        }

        public string ResultCountFormatString
        {
            get { return m_resultCountFormatString; }
            set { m_resultCountFormatString = value; }
        }

        public string SearchResultClientClick
        {
            get { return m_searchResultClientClick; }
            set { m_searchResultClientClick = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clears the existing children first, so a second call (DataBind makes one) replaces the
        /// form instead of duplicating it. Clearing also discards any result table that Search
        /// already added.
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Clear();
            Panel panelWrapper = new Panel();
            // Unit parses strings such as "200px" or "50%". The border width default of "0px"
            // gives no border.
            panelWrapper.Width = new Unit(SearchPanelWidth);
            panelWrapper.BorderWidth = new Unit(SearchPanelBorderWidth);
            panelWrapper.BorderStyle = SearchPanelBorderStyle;
            // Color.FromName takes a known color name such as "Black" or "Transparent".
            panelWrapper.BorderColor = Color.FromName(SearchPanelBorderColor);
            panelWrapper.BackColor = Color.FromName(SearchPanelBackColor);

            System.Web.UI.HtmlControls.HtmlTable table = new System.Web.UI.HtmlControls.HtmlTable();
            table.Attributes.Add("class", "searchTable");

            System.Web.UI.HtmlControls.HtmlTableRow rowLabel = new System.Web.UI.HtmlControls.HtmlTableRow();
            rowLabel.Attributes.Add("class", "searchRow");
            System.Web.UI.HtmlControls.HtmlTableCell cellDisplayName = new System.Web.UI.HtmlControls.HtmlTableCell();
            cellDisplayName.Attributes.Add("class", "searchCell");
            System.Web.UI.HtmlControls.HtmlTableCell cellFirstName = new System.Web.UI.HtmlControls.HtmlTableCell();
            cellFirstName.Attributes.Add("class", "searchCell");
            System.Web.UI.HtmlControls.HtmlTableCell cellLastName = new System.Web.UI.HtmlControls.HtmlTableCell();
            cellLastName.Attributes.Add("class", "searchCell");

            System.Web.UI.HtmlControls.HtmlTableRow rowTextBox = new System.Web.UI.HtmlControls.HtmlTableRow();
            rowTextBox.Attributes.Add("class", "searchRow");
            System.Web.UI.HtmlControls.HtmlTableCell cellUserName = new System.Web.UI.HtmlControls.HtmlTableCell();
            cellUserName.Attributes.Add("class", "searchCell");
            System.Web.UI.HtmlControls.HtmlTableCell cellAll = new System.Web.UI.HtmlControls.HtmlTableCell();
            cellAll.Attributes.Add("class", "searchCell");
            System.Web.UI.HtmlControls.HtmlTableCell cellButton = new System.Web.UI.HtmlControls.HtmlTableCell();
            cellButton.Attributes.Add("class", "searchCell");
            // Bottom-right alignment keeps the button level with the text boxes in its row when
            // labels sit above the boxes.
            cellButton.Align = "right";
            cellButton.VAlign = "bottom";

            // The third row holds three cells that are never given content.
            System.Web.UI.HtmlControls.HtmlTableRow rowBottom = new System.Web.UI.HtmlControls.HtmlTableRow();
            rowBottom.Attributes.Add("class", "searchRow");
            System.Web.UI.HtmlControls.HtmlTableCell cellBottom1 = new System.Web.UI.HtmlControls.HtmlTableCell();
            cellBottom1.Attributes.Add("class", "searchCell");
            System.Web.UI.HtmlControls.HtmlTableCell cellBottom2 = new System.Web.UI.HtmlControls.HtmlTableCell();
            cellBottom2.Attributes.Add("class", "searchCell");
            System.Web.UI.HtmlControls.HtmlTableCell cellBottom3 = new System.Web.UI.HtmlControls.HtmlTableCell();
            cellBottom3.Attributes.Add("class", "searchCell");
            cellBottom3.Align = "right";

            System.Web.UI.WebControls.Label lblDisplayName;
            System.Web.UI.WebControls.TextBox tbDisplayName;
            System.Web.UI.WebControls.Label lblFirstName;
            System.Web.UI.WebControls.TextBox tbFirstName;
            System.Web.UI.WebControls.Label lblLastName;
            System.Web.UI.WebControls.TextBox tbLastName;
            System.Web.UI.WebControls.Label lblUserName;
            System.Web.UI.WebControls.TextBox tbUserName;
            System.Web.UI.WebControls.Label lblAll;
            System.Web.UI.WebControls.TextBox tbAll;
            System.Web.UI.WebControls.Button btnSearch;

            // Appended to every label text below. Label.Text is written out without HTML encoding,
            // so "<br />" renders as a real line break, and any markup in the label properties
            // renders as markup too.
            string newLine;
            if (SearchPanelDisplayOnTwoRows)
            {
                newLine = "<br />";
            }
            else
            {
                newLine = "";
            }

            lblDisplayName = new System.Web.UI.WebControls.Label();
            lblDisplayName.ID = "lblDisplayName";
            lblDisplayName.CssClass = SearchPanelLabelCssClass;
            lblDisplayName.Text = SearchPanelDisplayNameText + newLine;
            tbDisplayName = new System.Web.UI.WebControls.TextBox();
            tbDisplayName.ID = "tbDisplayName";
            tbDisplayName.CssClass = SearchPanelTextBoxCssClass;
            tbDisplayName.Text = "";

            lblFirstName = new System.Web.UI.WebControls.Label();
            lblFirstName.ID = "lblFirstName";
            lblFirstName.CssClass = SearchPanelLabelCssClass;
            lblFirstName.Text = SearchPanelFirstNameText + newLine;
            tbFirstName = new System.Web.UI.WebControls.TextBox();
            tbFirstName.ID = "tbFirstName";
            tbFirstName.CssClass = SearchPanelTextBoxCssClass;
            tbFirstName.Text = "";

            lblLastName = new System.Web.UI.WebControls.Label();
            lblLastName.ID = "lblLastName";
            lblLastName.CssClass = SearchPanelLabelCssClass;
            lblLastName.Text = SearchPanelLastNameText + newLine;
            tbLastName = new System.Web.UI.WebControls.TextBox();
            tbLastName.ID = "tbLastName";
            tbLastName.CssClass = SearchPanelTextBoxCssClass;
            tbLastName.Text = "";

            lblUserName = new System.Web.UI.WebControls.Label();
            lblUserName.ID = "lblUserName";
            lblUserName.CssClass = SearchPanelLabelCssClass;
            lblUserName.Text = SearchPanelUserNameText + newLine;
            tbUserName = new System.Web.UI.WebControls.TextBox();
            tbUserName.ID = "tbUserName";
            tbUserName.CssClass = SearchPanelTextBoxCssClass;
            tbUserName.Text = "";

            lblAll = new System.Web.UI.WebControls.Label();
            lblAll.ID = "lblAll";
            lblAll.CssClass = SearchPanelLabelCssClass;
            lblAll.Text = SearchPanelAllText + newLine;
            tbAll = new System.Web.UI.WebControls.TextBox();
            tbAll.ID = "tbAll";
            tbAll.CssClass = SearchPanelTextBoxCssClass;
            tbAll.Text = "";

            btnSearch = new System.Web.UI.WebControls.Button();
            btnSearch.ID = "btnSearch";
            btnSearch.CssClass = SearchPanelButtonCssClass;
            btnSearch.Text = SearchPanelButtonText;
            // The handler is attached each time the children are built, which is what lets a
            // postback click on the button reach Search.
            btnSearch.Click += new EventHandler(btnSearch_Click);

            // Pressing Enter in any box inside the wrapper submits through the search button. This
            // string must equal btnSearch.ID.
            panelWrapper.DefaultButton = "btnSearch";

            cellDisplayName.Controls.Add(lblDisplayName);
            cellDisplayName.Controls.Add(tbDisplayName);
            cellFirstName.Controls.Add(lblFirstName);
            cellFirstName.Controls.Add(tbFirstName);
            cellLastName.Controls.Add(lblLastName);
            cellLastName.Controls.Add(tbLastName);

            cellUserName.Controls.Add(lblUserName);
            cellUserName.Controls.Add(tbUserName);
            cellAll.Controls.Add(lblAll);
            cellAll.Controls.Add(tbAll);
            cellButton.Controls.Add(btnSearch);

            // The first row holds the display, first and last name fields. The second holds the
            // user name field, the "all" field and the button.
            rowLabel.Controls.Add(cellDisplayName);
            rowLabel.Controls.Add(cellFirstName);
            rowLabel.Controls.Add(cellLastName);
            rowTextBox.Controls.Add(cellUserName);
            rowTextBox.Controls.Add(cellAll);
            rowTextBox.Controls.Add(cellButton);
            rowBottom.Controls.Add(cellBottom1);
            rowBottom.Controls.Add(cellBottom2);
            rowBottom.Controls.Add(cellBottom3);

            table.Controls.Add(rowLabel);
            table.Controls.Add(rowTextBox);
            table.Controls.Add(rowBottom);

            panelWrapper.Controls.Add(table);
            // Created empty and hidden. Search finds it by the ID "pnlResult", adds the table and
            // makes it visible.
            Panel resultPanel = new Panel();
            resultPanel.ID = "pnlResult";
            resultPanel.Visible = false;

            Controls.Add(panelWrapper);
            Controls.Add(resultPanel);

        }

        /// <summary>
        /// Rebuilds the child controls after the base binding, which resets the form and drops any
        /// results already shown.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            CreateChildControls();
        }

        void btnSearch_Click(object sender, EventArgs e)
        {
            Search();
        }

        /// <summary>
        /// Returns true when a non-empty search string does not occur in the value. The comparison
        /// is a case-insensitive substring match done through ToUpper. An empty or null search
        /// string never excludes a user, and a null value counts as empty, so it fails every
        /// non-empty search. For example, value "Anna" with search "nn" gives "ANNA".IndexOf("NN")
        /// = 1, so the result is false (found).
        /// </summary>
        private bool UserNotFound(string propValue, string searchString)
        {
            if (string.IsNullOrEmpty(searchString))
            {
                return false;
            }
            if ((propValue ?? "").ToUpper().IndexOf(searchString.ToUpper()) < 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs one full search and writes its output into pnlResult. The steps are: raise
        /// BeforeSearch, read the boxes, filter, load attributes, sort, raise AfterSearch, then
        /// build a header row, one row per user and a footer count. Any exception after
        /// BeforeSearch is shown as a label instead of being thrown.
        /// </summary>
        public void Search()
        {
            if (BeforeSearch != null)
            {
                BeforeSearch(this, new EventArgs());
            }

            try
            {
                // These IDs must match the ones given in CreateChildControls. If a box is missing,
                // the cast or .Text throws, and the catch below reports it.
                string displayName = ((System.Web.UI.WebControls.TextBox)FindControl("tbDisplayName")).Text;
                string firstName = ((System.Web.UI.WebControls.TextBox)FindControl("tbFirstName")).Text;
                string lastName = ((System.Web.UI.WebControls.TextBox)FindControl("tbLastName")).Text;
                string userName = ((System.Web.UI.WebControls.TextBox)FindControl("tbUserName")).Text;
                string all = ((System.Web.UI.WebControls.TextBox)FindControl("tbAll")).Text;

                Panel panelResult = (Panel)FindControl("pnlResult");
                if (!String.IsNullOrEmpty(ResultPanelDefaultButton))
                {
                    panelResult.DefaultButton = ResultPanelDefaultButton;
                }

                // FindUsers returns a new list, so only the filtered users are passed on to
                // LoadUserAttributes.
                NBUserList userList = FindUsers(displayName, firstName, lastName, userName, all);
                NBUserRepository.Current.LoadUserAttributes(userList);
                // Sorting happens before AfterSearch, so handlers see users in the same order as
                // the table.
                userList.Sort(NBUserList.FindUserType.DISPLAY_NAME, SortDirection.Ascending);
                if (AfterSearch != null)
                {
                    UserSearchResultEventArgs e2 = new UserSearchResultEventArgs(userList);
                    AfterSearch(this, e2);
                    if (e2.CancelTable)
                    {
                        return;
                    }
                }

                System.Web.UI.HtmlControls.HtmlTable table = new System.Web.UI.HtmlControls.HtmlTable();
                if (!string.IsNullOrEmpty(ResultPanelTableCssClass))
                {
                    table.Attributes.Add("class", ResultPanelTableCssClass);
                }
                // A padding of 3 and spacing of 0 are set as table attributes on every result
                // table, alongside any CSS class.
                table.CellPadding = 3;
                table.CellSpacing = 0;

                // Each piece of the split becomes one column, in order.
                string[] userProps = ResultPanelUserProperties.Split(",".ToCharArray());
                if (userProps.Length == 0)
                {
                    userProps = new string[0];
                    userProps[0] = "DisplayName";
                }

                if (ResultPanelHeadersAreVisible)
                {
                    string[] resultHeaders = ResultPanelHeaders.Split(",".ToCharArray());
                    if (resultHeaders.Length == 0)
                    {
                        resultHeaders = userProps;
                    }

                    System.Web.UI.HtmlControls.HtmlTableRow headerRow = new System.Web.UI.HtmlControls.HtmlTableRow();
                    if (!string.IsNullOrEmpty(ResultPanelHeaderRowCssClass))
                    {
                        headerRow.Attributes.Add("class", ResultPanelHeaderRowCssClass);
                    }

                    // One header cell is written per header text, even when the number of texts
                    // differs from the number of columns.
                    foreach (string resultHeader in resultHeaders)
                    {
                        System.Web.UI.HtmlControls.HtmlTableCell headerCell = new System.Web.UI.HtmlControls.HtmlTableCell();
                        if (!string.IsNullOrEmpty(ResultPanelHeaderCellCssClass))
                        {
                            headerCell.Attributes.Add("class", ResultPanelHeaderCellCssClass);
                        }

                        // InnerText HTML-encodes the header text.
                        headerCell.InnerText = resultHeader;
                        headerRow.Controls.Add(headerCell);
                    }

                    table.Rows.Add(headerRow);
                }

                // Helper variable for querying the object properties
                System.Type userType = typeof(NBUser);
                // Counts the user rows written. It drives the alternating row and cell classes and
                // is also the number shown in the footer.
                int i = 0;

                foreach (NBUser user in userList)
                {
                    System.Web.UI.HtmlControls.HtmlTableRow infoRow = new System.Web.UI.HtmlControls.HtmlTableRow();
                    if (!string.IsNullOrEmpty(GetCurrentRowCss(i)))
                    {
                        infoRow.Attributes.Add("class", GetCurrentRowCss(i));
                    }

                    foreach (string up in userProps)
                    {
                        // First check if the value is a property of the NBUser
                        PropertyInfo pi = userType.GetProperty(up);
                        // GetProperty matches a public instance property by exact, case-sensitive
                        // name. A property takes priority over an attribute with the same name.
                        if (pi != null)
                        {
                            System.Web.UI.HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                            if (!string.IsNullOrEmpty(GetCurrentCellCss(i)))
                            {
                                cell.Attributes.Add("class", GetCurrentCellCss(i));
                            }

                            // Convert.ToString turns a null value into an empty string, so the
                            // &nbsp; branch below handles it.
                            cell.InnerText = Convert.ToString(pi.GetValue(user, null));
                            // A non-breaking space keeps empty cells rendered with their height
                            // and borders.
                            if (string.IsNullOrEmpty(cell.InnerText))
                            {
                                cell.InnerHtml = "&nbsp;";
                            }
                            infoRow.Cells.Add(cell);
                        }
                        else // Is the property an attribute?
                        {
                            // When a name is neither a property nor an attribute of this user, no
                            // cell is added. That row then has fewer cells, and its later values
                            // shift left under the wrong headers.
                            NBAttribute theProp = user.Attributes.FindAttribute(up);
                            if (theProp != null)
                            {
                                System.Web.UI.HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                                if (!string.IsNullOrEmpty(GetCurrentCellCss(i)))
                                {
                                    cell.Attributes.Add("class", GetCurrentCellCss(i));
                                }

                                cell.InnerText = theProp.Value;
                                if (string.IsNullOrEmpty(cell.InnerText))
                                {
                                    cell.InnerHtml = "&nbsp;";
                                }
                                infoRow.Cells.Add(cell);
                            }
                        }
                    }

                    // set the View link
                    System.Web.UI.HtmlControls.HtmlTableCell viewCell = new System.Web.UI.HtmlControls.HtmlTableCell();
                    if (!string.IsNullOrEmpty(GetCurrentCellCss(i)))
                    {
                        viewCell.Attributes.Add("class", GetCurrentCellCss(i));
                    }

                    // Evaluate any client side onclick script
                    string clickScript = String.Empty;
                    // Only when a script is configured does the link get an onclick attribute;
                    // otherwise clickScript stays empty.
                    if (!String.IsNullOrEmpty(SearchResultClientClick))
                    {
                        string clientClickScript = " onclick=\"" + SearchResultClientClick + "\"";
                        clickScript = String.Format(clientClickScript, user.Id);
                    }

                    // For example, URL "profile.aspx", Id 42 and the default settings give <a
                    // class="pubr1" href="profile.aspx?userId=42">View</a>. These values go into
                    // InnerHtml as they are.
                    viewCell.InnerHtml = String.Format("<a class=\"{0}\" href=\"{1}?userId={2}\"{3}>{4}</a>",
                        ResultPanelLinkCssClass, UserProfileURL, user.Id, clickScript, ResultPanelLinkText);
                    infoRow.Cells.Add(viewCell);
                    table.Rows.Add(infoRow);
                    i++;
                }

                System.Web.UI.HtmlControls.HtmlTableRow footerRow = new System.Web.UI.HtmlControls.HtmlTableRow();
                // The footer always uses the non-alternate row and cell classes.
                footerRow.Attributes.Add("class", ResultPanelRowCssClass);
                System.Web.UI.HtmlControls.HtmlTableCell footerCell = new System.Web.UI.HtmlControls.HtmlTableCell();
                footerCell.Attributes.Add("class", ResultPanelCellCssClass);
                // For example, "DisplayName,Email" gives 2 + 1 = 3 columns spanned.
                footerCell.ColSpan = userProps.Length + 1; // +1 because of the User Profile View button column
                System.Web.UI.HtmlControls.HtmlGenericControl countLabel = new System.Web.UI.HtmlControls.HtmlGenericControl("span");
                countLabel.Attributes.Add("class", ResultCountCssClass);
                // With the default format and 5 users this yields "5 hit(s)". Zero users still
                // produce a footer reading "0 hit(s)".
                countLabel.InnerHtml = string.Format(ResultCountFormatString, i);
                footerCell.Controls.Add(countLabel);

                footerRow.Cells.Add(footerCell);
                table.Rows.Add(footerRow);
                panelResult.Controls.Add(table);
                // Shown only after the table is complete. A failure earlier leaves the panel as it
                // was.
                panelResult.Visible = true;
            }
            catch (System.Exception ex)
            {
                // The exception message is added as a label after both panels. Any table built so
                // far is not attached.
                System.Web.UI.WebControls.Label errorLabel = new System.Web.UI.WebControls.Label();
                errorLabel.ID = "Label1";
                errorLabel.Text = ex.Message;
                Controls.Add(errorLabel);
            }
        }

        /// <summary>
        /// Reads the current values of the five boxes and delegates to the filtering overload, so
        /// the children must already exist.
        /// </summary>
        public NBUserList FindUsers()
        {
            string displayName = ((System.Web.UI.WebControls.TextBox)FindControl("tbDisplayName")).Text;
            string firstName = ((System.Web.UI.WebControls.TextBox)FindControl("tbFirstName")).Text;
            string lastName = ((System.Web.UI.WebControls.TextBox)FindControl("tbLastName")).Text;
            string userName = ((System.Web.UI.WebControls.TextBox)FindControl("tbUserName")).Text;
            string all = ((System.Web.UI.WebControls.TextBox)FindControl("tbAll")).Text;

            return FindUsers(displayName, firstName, lastName, userName, all);
        }

        /// <summary>
        /// Has three modes. When "all" is empty and at least one other field is filled, a user must
        /// match every filled field. When "all" is filled, the other fields are ignored and one
        /// match anywhere keeps the user. When everything is empty, the whole list is returned. The
        /// four named fields must be non-null whenever "all" is empty, because their lengths are
        /// summed.
        /// </summary>
        public NBUserList FindUsers(string displayName, string firstName, string lastName, string userName, string all)
        {
            NBUserList userList;
            if (SearchUserList != null)
            {
                userList = new NBUserList(); // the given list stays whole for the next search
                userList.AddRange(SearchUserList);
            }
            else
            {
                 userList = NBUserRepository.Current.GetUsers(false);
            }

            // For example, firstName "an" with the rest empty gives a total length of 2 > 0, so
            // the first mode runs.
            if (string.IsNullOrEmpty(all) && displayName.Length + firstName.Length + lastName.Length + userName.Length > 0)
            {
                // Remove any users that not lives up to the criteria
                List<int> indexsToRemove = new List<int>();
                for (int i = 0; i < userList.Count; i++)
                {
                    NBUser user = userList[i];
                    // An empty field never excludes a user, so a user is kept only when it
                    // contains every filled field. E-mail and attributes are not checked in this
                    // mode.
                    if (UserNotFound(user.DisplayName, displayName) || UserNotFound(user.FirstName, firstName) || UserNotFound(user.LastName, lastName) || UserNotFound(user.LoginName, userName))
                    {
                        // Not found so we need to remove this user
                        indexsToRemove.Add(i);
                    }
                }
                // Removing from the highest index down keeps the lower indexes valid. For example,
                // removing [1, 3] from five users removes 3 first, then 1; going in ascending
                // order would shift the former item 3 to index 2.
                indexsToRemove.Reverse();
                foreach (int i in indexsToRemove)
                {
                    userList.RemoveAt(i);
                }
            }
            else if (!string.IsNullOrEmpty(all))
            {
                // Remove any users that not lives up to the criteria
                List<int> indexsToRemove = new List<int>();
                // Here a user is removed only when the text is absent from the display name, first
                // name, last name, e-mail, login name and every attribute value.
                for (int i = 0; i < userList.Count; i++)
                {
                    NBUser user = userList[i];
                    // Remove user if not found in user vars
                    if (UserNotFound(user.DisplayName, all) && UserNotFound(user.FirstName, all) && UserNotFound(user.LastName, all) && UserNotFound(user.EmailAddress, all) && UserNotFound(user.LoginName, all))
                    {
                        // Check if the user attributes could be matched
                        bool match = false;
                        // Any attribute value containing the text keeps the user. This loop stops
                        // at the first such match.
                        foreach (NBAttribute prop in user.Attributes)
                        {
                            if (!UserNotFound(prop.Value, all))
                            {
                                match = true;
                                break;
                            }
                        }
                        if (!match) // Not found so we need to remove this user
                            indexsToRemove.Add(i);
                    }
                }
                indexsToRemove.Reverse();
                foreach (int i in indexsToRemove)
                {
                    userList.RemoveAt(i);
                }
            }

            return userList;
        }

        /// <summary>
        /// Searches depth-first, checking each control's ID before its children, and returns the
        /// first control whose ID equals id, or null if none matches. An exception raised while
        /// inspecting a control is ignored, and the search moves on to the next sibling.
        /// </summary>
        private Control GetControl(ControlCollection controls, string id)
        {
            foreach (Control c in controls)
            {
                try
                {
                    if (c.ID == id)
                        return c;
                    Control found = GetControl(c.Controls, id);
                    if (found != null)
                        return found;
                }
                catch { }
            }
            return null;
        }

        #endregion Methods
    }
}

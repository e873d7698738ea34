/*
 * Web Forms page that, on its first non-postback load, reads all rows of tblUsers ordered by
 * UserName and binds them into the lstUsers drop-down. The control properties attach and detach
 * event handlers whenever the framework assigns a control. A server change on Select1 emits a
 * startup script with one alert per item showing its selected state. Button1 reconfigures
 * DataGrid1's pager, paging and sorting.
 */
namespace WebApp {
    using System;
    using System.Data.SqlClient;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Configuration;
    using Microsoft.VisualBasic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Summary description for WebForm1.
    /// </summary>
    public class MyWebForm : System.Web.UI.Page {
        //variables of the page
        [AccessedThroughProperty("DataGrid1")]
        private DataGrid _DataGrid1;
        [AccessedThroughProperty("Button1")]
        private Button _Button1;
        [AccessedThroughProperty("lstUsers")]
        private DropDownList _lstUsers;
        [AccessedThroughProperty("Select1")]
        private HtmlSelect _Select1;

        protected virtual DataGrid DataGrid1 {
            get {
                return _DataGrid1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_DataGrid1 != null) {
                }

                _DataGrid1 = value;
                if (_DataGrid1 != null) {
                }
            }
        }

        /// <summary>
        /// Page_Init and Page_Load are hooked here, in the constructor, so they run for each
        /// request; Init fires before Load.
        /// </summary>
        public MyWebForm() {
            base.Init += new System.EventHandler(Page_Init);
            base.Load += new System.EventHandler(Page_Load);
        }

        /// <summary>
        /// The setter detaches Button1_Click from the old control before storing the new one, so
        /// the handler is never attached twice; assigning null just detaches it. lstUsers and
        /// Select1 follow the same pattern.
        /// </summary>
        protected virtual Button Button1 {
            get {
                return _Button1;
            } [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_Button1 != null) {
                    _Button1.Click -= new System.EventHandler(Button1_Click);
                }

                _Button1 = value;
                if (_Button1 != null) {
                    _Button1.Click += new System.EventHandler(Button1_Click);
                }
            }
        }

        protected virtual DropDownList lstUsers {
            get {
                return _lstUsers;
            } [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_lstUsers != null) {
                    _lstUsers.SelectedIndexChanged -= new System.EventHandler(lstUsers_SelectedIndexChanged);
                }

                _lstUsers = value;
                if (_lstUsers != null) {
                    _lstUsers.SelectedIndexChanged += new System.EventHandler(lstUsers_SelectedIndexChanged);
                }
            }
        }

        protected virtual HtmlSelect Select1 {
            get {
                return _Select1;
            } [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_Select1 != null) {
                    _Select1.ServerChange -= new System.EventHandler(Select1_ServerChange);
                }

                _Select1 = value;
                if (_Select1 != null) {
                    _Select1.ServerChange += new System.EventHandler(Select1_ServerChange);
                }
            }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
        }

        private void Page_Init(object sender, System.EventArgs e) {
            //CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
        }

        private void Page_Load(object sender, System.EventArgs e) {

            // The list is bound only on the first request; on postbacks the drop-down keeps its
            // items through view state, and rebinding here would discard the posted selection.
            if (!(this.Page.IsPostBack)) {
                SqlCommand MyCommand;
                SqlConnection MyConnection;
                SqlDataReader MyReader;

                string strSQLCustomer = "select * from tblUsers ";

                strSQLCustomer = strSQLCustomer + "order by UserName ASC";
                // The connection string comes from the appSettings key cons. The finally block
                // closes the connection even if Open, the query or DataBind throws.
                MyConnection = new SqlConnection(ConfigurationSettings.AppSettings["cons"]);
                try {
                    MyConnection.Open();
                    MyCommand = new SqlCommand(strSQLCustomer, MyConnection);
                    MyReader = MyCommand.ExecuteReader();
                    // DataBind has to read the SqlDataReader before it is closed, because the
                    // reader is forward-only and cannot be used after Close.
                    lstUsers.DataSource = MyReader;
                    lstUsers.DataBind();
                    MyReader.Close();
                } finally {
                    MyConnection.Close();
                }
            }
        }

        private void lstUsers_SelectedIndexChanged(object sender, System.EventArgs e) {

        }

        private void Select1_ServerChange(object sender, System.EventArgs e) {
            int i = 0;
            string script = "";

            // With three items where only the second is selected, the script becomes
            // alert('False');alert('True');alert('False');.
            for (i = 0; i <= Select1.Items.Count - 1; i++) {
                script = script + "alert('" + Convert.ToString(Select1.Items[i].Selected) + "');";
            }
            // An empty list gives an empty script, so nothing is registered. Using the key
            // Select1Selected means at most one such script is emitted per response.
            if (script.Length > 0) {
                this.RegisterStartupScript("Select1Selected", "<script>" + script + "</script>");
            }
        }

        private void Button1_Click(object sender, System.EventArgs e) {
            // set the number of page numbers on the pager 'bar' 
            DataGrid1.PagerStyle.PageButtonCount = 10;

            // change the mode of the pager to the numeric pages 
            DataGrid1.PagerStyle.Mode = PagerMode.NumericPages;

            // change the text used for the previos page navigation 
            DataGrid1.PagerStyle.PrevPageText = "as";

            // This is more of an extreme example. More often than not you would not want 
            // to do both custom paging and sorting. 
            // change the DataGrid in to allow custom page and sorting 
            DataGrid1.AllowCustomPaging = true;
            DataGrid1.AllowSorting = true;
        }
    }
}

/*
 * Lets the user filter a local transaction log for one wallet and coin, view the matching rows in
 * a grid and save them as an XLS file. The constructor localizes every caption, fills the three
 * filter combos and builds the grid columns, whose field names match the properties of
 * ExportTransactionData. A left click on search validates the date range, builds a SQL filter from
 * the combo texts and address box, reads the rows, maps each to a display row with localized type
 * and status text, and then rescales amount and fee by the coin's decimals. The export click saves
 * only when the last search produced rows, writing the grid view as it is shown. A timer watches
 * the parent process id and closes the form once that process is gone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using DevExpress.Utils;
using Zallevan.BaseControls.Commons;
using Zallevan.BaseControls.Forms;

namespace Zallevan.BillExportForm
{
    public partial class BillExportForm : SkinMain
    {
        /// <summary>
        /// 需要获取的内容
        /// </summary>
        private String apiCoinType
        {
            // Built fresh on every read from the two fields, so setting "A@B" reads back as "A@B";
            // only the first two '@'-separated parts survive a round trip.
            get { return mainCoinType + "@" + coinType; }
            set
            {
                // The value must contain at least one '@'. Without one, parts[1] throws
                // IndexOutOfRangeException. Any text after a second '@' is dropped.
                string[] parts = value.Split('@');
                mainCoinType = parts[0];
                coinType = parts[1];
            }
        }
        /// <summary>
        /// Exponent for the token amount divisor in the ETH token and TRC token scaling branches,
        /// so 6 turns "2500000" into 2.5.
        /// </summary>
        private int decimals;
        /// <summary>
        /// Compared against the group constants after a search to choose how amount and fee are
        /// scaled; -1 matches none of them.
        /// </summary>
        private int coinGroup=-1;
        /// <summary>
        /// Filled by the apiCoinType setter together with coinType; when the two are equal the
        /// first scaling branch wins over every group-based branch.
        /// </summary>
        private String mainCoinType = "";
        private String coinType = "";
        /// <summary>
        /// Copied unchanged into the coinName column of every exported row.
        /// </summary>
        private String coinName = "";
        /// <summary>
        /// Passed with apiCoinType to GetTransLogTableName, so it decides which log table the
        /// search reads.
        /// </summary>
        private String walletPubKey = "";
        /// <summary>
        /// -1 turns off the parent watch in timer1_Tick; any other value makes the form close once
        /// that process is gone.
        /// </summary>
        private int parentProcessId = -1;
        /// <summary>
        /// Grid data source and the gate for export; a new list is created at the start of each
        /// left-click search, so rows never accumulate across searches.
        /// </summary>
        private List<BaseCores.Entitys.Response.ExportTransactionData> exportTransactionDatas = new List<BaseCores.Entitys.Response.ExportTransactionData>();


        /// <summary>
        /// apiCoinType must contain an '@' or the setter throws, and InitializeComponent must run
        /// first because every control used below is created there.
        /// </summary>
        public BillExportForm(string apiCoinType, string coinName, int decimals, int coinGroup, String walletPubKey, int parentProcessId)
        {
            InitializeComponent();
            this.parentProcessId = parentProcessId;
            // Overrides the designer's ShowInTaskbar = false and ShowIcon = false so the form
            // appears as its own taskbar window with the logo icon.
            TopLevel = true;
            ShowInTaskbar = true;
            this.Icon = Zallevan.BillExportForm.Properties.Resources.logo_ico;
            this.ShowIcon = true;
            this.apiCoinType = apiCoinType;
            this.coinName = coinName;
            this.decimals = decimals;
            this.coinGroup = coinGroup;
            this.walletPubKey = walletPubKey;
            // Both dates start at yesterday; since the search adds one day to the end date, the
            // first search spans exactly yesterday's 24 hours.
            randDateEdit1.DateTime = DateTime.Now.AddDays(-1);
            randDateEdit2.DateTime = DateTime.Now.AddDays(-1);
            // Replaces the designer's fixed captions with text looked up by key from the current
            // language.
            this.btnSearch.Text = BaseCores.Globals.Methods.GetLanguage("Search");
            this.btnExport.Text = BaseCores.Globals.Methods.GetLanguage("Export");
            this.baseFormHeader1.HeaderTitle = BaseCores.Globals.Methods.GetLanguage("BillExport");
            this.tbTxidStr.EmptyTextTip = BaseCores.Globals.Methods.GetLanguage("EnterToAddress");
            this.lblBusinessType.Text = Zallevan.BaseCores.Globals.Methods.GetLanguage("BusinessType");
            this.lblTradeStatus.Text = Zallevan.BaseCores.Globals.Methods.GetLanguage("TransStatus");
            this.lblTradeType.Text = Zallevan.BaseCores.Globals.Methods.GetLanguage("TransType");
            this.lblTradeTime.Text = Zallevan.BaseCores.Globals.Methods.GetLanguage("TransTime");
            this.lblToAddress.Text = Zallevan.BaseCores.Globals.Methods.GetLanguage("ToAddress");
            // For any language setting other than 0 the count line is shown as a single prefix
            // label plus the number, with the trailing label hidden.
            if (BaseCores.Globals.DynamicItems.BaseSetting.language != 0)
            {
                this.lblSearchBefore.Text = BaseCores.Globals.Methods.GetLanguage("Count");
                this.lblSearchAfter.Visible = false;
            }
            // The search handler matches the combo's Text against the same GetLanguage keys, so
            // item text here and the comparisons there must stay in step; index 0 selects the
            // "all" entry.
            comboBoxStatus.RandItems.Clear();
            comboBoxStatus.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("AllTransStatus"));
            comboBoxStatus.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("Succeed"));
            comboBoxStatus.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("WaitConfirm"));
            comboBoxStatus.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("Failed"));
            comboBoxStatus.SelectIndex = 0;

            // Matching in the search is by text, not index, so the order of these items does not
            // affect which filter is applied.
            comboBoxBusinessType.RandItems.Clear();
            comboBoxBusinessType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("AllBuinessType"));
            comboBoxBusinessType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("BTransaction"));
            comboBoxBusinessType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("Withdraw"));
            comboBoxBusinessType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("Proxy"));
            comboBoxBusinessType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("Finance"));
            comboBoxBusinessType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("FeeCharge"));
            comboBoxBusinessType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("InnerTrans"));
            comboBoxBusinessType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("HDPersonalTrans"));
            comboBoxBusinessType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("BuyResourceInfo"));
            comboBoxBusinessType.SelectIndex = 0;

            comboBoxType.RandItems.Clear();
            comboBoxType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("AllTransType"));
            comboBoxType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("ExchangeIn"));
            comboBoxType.RandItems.Add(BaseCores.Globals.Methods.GetLanguage("Pay"));
            comboBoxType.SelectIndex = 0;
            // NullText is the prompt shown while the date editor holds no value, the state the
            // search rejects.
            randDateEdit1.realComboBox.Properties.NullText = BaseCores.Globals.Methods.GetLanguage("EnterDate");
            randDateEdit2.realComboBox.Properties.NullText = BaseCores.Globals.Methods.GetLanguage("EnterDate");

            // Each column binds by FieldName to an ExportTransactionData property of that name;
            // columns appear in the order they are added, and that order is also the column order
            // in the exported file.
            DevExpress.XtraGrid.Columns.GridColumn gridColumnCoinName = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnCoinName.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("CoinType");
            gridColumnCoinName.FieldName = "coinName";
            gridColumnCoinName.Name = "gridColumnCoinName";
            gridColumnCoinName.Visible = true;
            gridView1.Columns.Add(gridColumnCoinName);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnPlanId = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnPlanId.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("PlanId");
            gridColumnPlanId.FieldName = "planId";
            gridColumnPlanId.Name = "gridColumnPlanId";
            gridColumnPlanId.Visible = true;
            gridView1.Columns.Add(gridColumnPlanId);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnTxid = new DevExpress.XtraGrid.Columns.GridColumn();
            // The only caption not looked up through GetLanguage.
            gridColumnTxid.Caption = "TXID";
            gridColumnTxid.FieldName = "txid";
            gridColumnTxid.Name = "gridColumnTxid";
            gridColumnTxid.Visible = true;
            gridView1.Columns.Add(gridColumnTxid);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnTradeId = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnTradeId.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("TradeId");
            gridColumnTradeId.FieldName = "tradeId";
            gridColumnTradeId.Name = "gridColumnTradeId";
            gridColumnTradeId.Visible = true;
            gridView1.Columns.Add(gridColumnTradeId);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnAddress.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("ToAddress");
            gridColumnAddress.FieldName = "address";
            gridColumnAddress.Name = "gridColumnAddress";
            gridColumnAddress.Visible = true;
            gridView1.Columns.Add(gridColumnAddress);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnAmount = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnAmount.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("BAmount");
            gridColumnAmount.FieldName = "amount";
            gridColumnAmount.Name = "gridColumnAmount";
            gridColumnAmount.Visible = true;
            gridView1.Columns.Add(gridColumnAmount);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnFee = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnFee.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("Fee");
            gridColumnFee.FieldName = "fee";
            gridColumnFee.Name = "gridColumnFee";
            gridColumnFee.Visible = true;
            gridView1.Columns.Add(gridColumnFee);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnTime = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnTime.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("TransTime");
            gridColumnTime.FieldName = "createTime";
            gridColumnTime.Name = "gridColumnTime";
            gridColumnTime.Visible = true;
            gridView1.Columns.Add(gridColumnTime);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnType = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnType.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("TransType");
            gridColumnType.FieldName = "type";
            gridColumnType.Name = "gridColumnType";
            gridColumnType.Visible = true;
            gridView1.Columns.Add(gridColumnType);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnBusinessType = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnBusinessType.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("BusinessType");
            // The business type column shows noteStr, the text GetNoteStr derives from each row's
            // note, not the numeric businessType.
            gridColumnBusinessType.FieldName = "noteStr";
            gridColumnBusinessType.Name = "gridColumnBusinessType";
            gridColumnBusinessType.Visible = true;
            gridView1.Columns.Add(gridColumnBusinessType);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnMemo = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnMemo.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("BusinessTag");
            gridColumnMemo.FieldName = "memo";
            gridColumnMemo.Name = "gridColumnMemo";
            gridColumnMemo.Visible = true;
            gridView1.Columns.Add(gridColumnMemo);

            DevExpress.XtraGrid.Columns.GridColumn gridColumnStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnStatus.Caption = Zallevan.BaseCores.Globals.Methods.GetLanguage("TransStatus");
            gridColumnStatus.FieldName = "status";
            gridColumnStatus.Name = "gridColumnStatus";
            gridColumnStatus.Visible = true;
            gridView1.Columns.Add(gridColumnStatus);

        }


        private void btnSearch_Click(object sender, EventArgs e)
        {

        }

        private void BillExportForm_Load(object sender, EventArgs e)
        {
            // Setting both limits to the current size fixes the window size; the timer started
            // next ticks every 5000 ms as set in the designer.
            this.MaximumSize = this.MinimumSize = this.Size;
            timer1.Start();
        }

        /// <summary>
        /// Runs the whole search only for the left button; other buttons leave list, grid and count
        /// untouched.
        /// </summary>
        private void btnSearch_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                exportTransactionDatas = new List<BaseCores.Entitys.Response.ExportTransactionData>();
                // Trimmed text is used as an exact address match; an empty box adds no address
                // filter.
                var toAddress = tbTxidStr.Text.Trim();
                long startStamp;
                long endStamp;
                if (randDateEdit1.EditValue == null)
                {
                    MessageCall.ShowAlert(this, "EnterStartDate", Zallevan.BaseCores.Commons.MessageType.Alert);
                    return;
                }
                else
                {
                    // Date part only, so the start is midnight at the beginning of the chosen day.
                    startStamp = BaseCores.Globals.Methods.GetTimeStamp(randDateEdit1.DateTime.Date);
                }
                if (randDateEdit2.EditValue == null)
                {
                    MessageCall.ShowAlert(this, "EnterEndDate", Zallevan.BaseCores.Commons.MessageType.Alert);
                    return;
                }
                else
                {
                    // One day is added so the whole end day is covered; picking the same day for
                    // start and end gives a range of exactly one day.
                    endStamp = BaseCores.Globals.Methods.GetTimeStamp(randDateEdit2.DateTime.Date.AddDays(1));
                }
                // With the extra day, equal dates give a positive span, so only an end date before
                // the start date is rejected here.
                if (endStamp - startStamp <= 0)
                {
                    MessageCall.ShowAlert(this, "EndDateMustGreaterThanStart", Zallevan.BaseCores.Commons.MessageType.Alert);
                    return;
                }
                // 31L keeps the product in long: 31 * 24 * 3600000 = 2,678,400,000, above
                // int.MaxValue 2,147,483,647. Counted in milliseconds that is 31 days, so start
                // day D with end day D+30 passes and D+31 is rejected.
                if (endStamp - startStamp > 31L * 24 * 3600000)
                {
                    MessageCall.ShowAlert(this, "TimeCanNotBiggerThan1M", Zallevan.BaseCores.Commons.MessageType.Alert);
                    return;
                }
                // The table is chosen per wallet key and combined coin string, so each wallet and
                // coin pair is queried separately.
                string tableName = BaseCores.Globals.Methods.GetTransLogTableName(walletPubKey, apiCoinType);
                // The row query and the count query get the same where clause appended below, so
                // their filters always agree.
                string selectSql = @"select a.* 
                                  from " + tableName + @" a ";
                string selectCount = @"select count(a.guid)
                                  from " + tableName + @" a ";
                // "1 = 1" lets every later filter begin with " and" whether or not any earlier
                // filter was added.
                string whereSql = string.Format(@" where 1 = 1 ");

                // Status codes are grouped: "all" drops 14 and 15, succeed is 1, 9, 11, waiting is
                // 0, 8, failed is 2, 10, 12, 13. A text matching none of these adds no status
                // filter.
                if (comboBoxStatus.Text.Trim() == Zallevan.BaseCores.Globals.Methods.GetLanguage("AllTransStatus"))
                {
                    whereSql += " and (a.status != 14 and a.status != 15)";
                }
                else if (comboBoxStatus.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("Succeed"))
                {
                    whereSql += " and (a.status = 1 or a.status = 9  or a.status = 11)";
                }
                else if (comboBoxStatus.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("WaitConfirm"))
                {
                    whereSql += " and  (a.status = 0 or a.status = 8)";
                }
                else if (comboBoxStatus.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("Failed"))
                {
                    whereSql += " and  (a.status = 2 or a.status = 10 or a.status = 12 or a.status = 13) " ;
                }
                // Direction filter: "all" adds nothing, the two other items keep type 1 or type 2;
                // type 1 is also what later labels a row as incoming.
                if (comboBoxType.Text.Trim() == Zallevan.BaseCores.Globals.Methods.GetLanguage("AllTransType"))
                {

                }
                else if (comboBoxType.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("ExchangeIn"))
                {
                    whereSql += " and a.type = 1 ";
                }
                else if (comboBoxType.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("Pay"))
                {
                    whereSql += " and a.type = 2 ";
                }
                // Each business type option maps to businessType codes, several also requiring an
                // empty planId or a planId starting with DF, so the same code can land in
                // different options depending on planId.
                if (comboBoxBusinessType.Text.Trim() == Zallevan.BaseCores.Globals.Methods.GetLanguage("AllBuinessType"))
                {
                    whereSql += " and (a.planId = '' or (a.businessType !=9  and a.planId != '') or a.businessType = 0 or a.businessType = 10)";
                }
                else if (comboBoxBusinessType.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("BTransaction"))
                {
                    whereSql += " and (a.businessType = 0 and a.planId = '')";
                }
                else if (comboBoxBusinessType.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("Withdraw"))
                {
                    whereSql += " and  (a.businessType = 1 and a.planId = '')";
                }
                else if (comboBoxBusinessType.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("Proxy"))
                {
                    whereSql += "and  ((a.businessType = 2 and a.planId like 'DF%')  or(a.businessType = 0 and a.planId like 'DF%') or(a.businessType = 1 and a.planId like 'DF%') or(a.businessType = 2 and a.planId like 'DF%'))";
                }
                else if (comboBoxBusinessType.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("Finance"))
                {
                    whereSql += " and (a.businessType = 7 or (a.businessType = 3 and a.planId = ''))";
                }
                else if (comboBoxBusinessType.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("FeeCharge"))
                {
                    whereSql += " and (a.businessType = 8 or (a.businessType = 4 and a.planId = ''))";
                }               
                else if (comboBoxBusinessType.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("HDPersonalTrans"))
                {
                    whereSql += " and  a.businessType = 5 ";
                }
                else if (comboBoxBusinessType.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("InnerTrans"))
                {
                    whereSql += " and  a.businessType = 6 ";
                }
                else if (comboBoxBusinessType.Text == Zallevan.BaseCores.Globals.Methods.GetLanguage("BuyResourceInfo"))
                {
                    whereSql += " and  a.businessType = 10 ";
                }
                if (toAddress != "")
                {
                    // Single quotes are doubled, so an entered O'x becomes the SQL literal 'O''x'.
                    whereSql += string.Format(@" and a.address = '{0}' ", toAddress.Replace("'", "''"));
                }
                // "> startStamp - 1" on whole-number timestamps works the same as ">= startStamp", so a
                // row stamped exactly at the start midnight is included.
                whereSql += string.Format(@" and  a.createTimestamp > {0}  ", startStamp - 1);
                // The end bound is exclusive, so a row stamped exactly at the midnight after the
                // end day is left out.
                whereSql += string.Format(@" and  a.createTimestamp < {0}  ", endStamp);
                // Newest rows come first, and at most 300000 are read.
                selectSql += whereSql + " order by a.createTimestamp desc limit 300000";

                selectCount += whereSql;
                BaseCores.Globals.DynamicItems.SqliteDbService.GetDataCount(selectCount);
                // Each result row is read into a GeneralTransaction and then turned into a display
                // row with localized text below.
                List<BaseCores.Entitys.Response.GeneralTransaction> transactions = BaseCores.Globals.DynamicItems.SqliteDbService.GetDataFormDb<BaseCores.Entitys.Response.GeneralTransaction>(selectSql);
                foreach (var transaction in transactions)
                {
                    string noteStr = BaseCores.Globals.Methods.GetNoteStr(transaction.note);
                    string createTimeStr = BaseCores.DataUtils.Util.GetTime(transaction.createTimestamp).ToString("yyyy-MM-dd HH:mm");
                    string inStr = BaseCores.Globals.Methods.GetLanguage("TransIn");
                    string outStr = BaseCores.Globals.Methods.GetLanguage("TransOut");
                    // Built per row; status codes missing from this map, such as 3, display as the
                    // Unknown text.
                    Dictionary<int, string> states = new Dictionary<int, string>();
                    states.Add(0, Zallevan.BaseCores.Globals.Methods.GetLanguage("WaitConfirm"));
                    states.Add(1, Zallevan.BaseCores.Globals.Methods.GetLanguage("Succeed"));
                    states.Add(2, Zallevan.BaseCores.Globals.Methods.GetLanguage("TransactionFailed"));
                    states.Add(8, Zallevan.BaseCores.Globals.Methods.GetLanguage("Doing"));
                    states.Add(9, Zallevan.BaseCores.Globals.Methods.GetLanguage("PartFinished"));
                    states.Add(10, Zallevan.BaseCores.Globals.Methods.GetLanguage("Failed"));
                    states.Add(11, Zallevan.BaseCores.Globals.Methods.GetLanguage("AllFinished"));
                    states.Add(12, Zallevan.BaseCores.Globals.Methods.GetLanguage("Droped"));
                    states.Add(13, Zallevan.BaseCores.Globals.Methods.GetLanguage("DropedAndReplace"));
                    string unknownStr = Zallevan.BaseCores.Globals.Methods.GetLanguage("Unknown");
                    string statusStr = "";
                    // A row without a txId whose planId starts with "AU" and whose status is 9
                    // shows the FinanceOver text instead of the mapped status.
                    if(string.IsNullOrEmpty(transaction.txId) && transaction.planId.StartsWith("AU") && transaction.status == 9)
                    {
                        statusStr = BaseCores.Globals.Methods.GetLanguage("FinanceOver");
                    }
                    else
                    {
                        statusStr = states.ContainsKey(transaction.status) ? states[transaction.status] : unknownStr;
                    }                    
                    // Amounts are still raw strings here: type 1 keeps its value, any other type
                    // gets a leading minus, so "500" with type 2 becomes "-500" before scaling.
                    exportTransactionDatas.Add(new BaseCores.Entitys.Response.ExportTransactionData()
                    {
                        coinName = coinName,
                        planId = transaction.planId,
                        txid = transaction.txId,
                        tradeId = transaction.tradeId,
                        address = transaction.address,
                        amount = transaction.type == 1 ? transaction.amount : "-" + transaction.amount,
                        fee = transaction.fee,
                        createTime = createTimeStr,
                        type = transaction.type == 1 ? inStr : outStr,
                        noteStr = noteStr,
                        memo = transaction.memo,
                        status = statusStr
                    });

                }
                // Only the first matching branch runs. Each divides the stored integer amount by
                // 10^n, truncates toward zero at 8 places and formats with Get3AmountStr; rows
                // matching no branch keep their raw values.
                if (mainCoinType == coinType)
                {
                    // Main-coin rows use the precision GetCoinDecimals returns for the combined
                    // coin string for both amount and fee.
                    var precision = BaseCores.Globals.Methods.GetCoinDecimals(apiCoinType);
                    exportTransactionDatas.ForEach(row =>
                    {
                        row.amount = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.amount).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, precision)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                        row.fee = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.fee).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, precision)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                    });
                }
                else if (coinGroup == CoinGroupBase.BTC || coinGroup == CoinGroupBase.USDT || coinGroup == 10007)
                {
                    // Fixed 8 decimals for these groups: "12345" becomes 0.00012345 and
                    // "123456789" becomes 1.23456789 before formatting.
                    exportTransactionDatas.ForEach(row =>
                    {
                        row.amount = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.amount).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, 8)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                        row.fee = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.fee).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, 8)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                    });
                }
                else if (coinGroup == CoinGroupBase.ETH && mainCoinType == coinType)
                {
                    exportTransactionDatas.ForEach(row =>
                    {
                        row.amount = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.amount).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, 18)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                        row.fee = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.fee).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, 18)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                    });
                }
                else if (coinGroup == CoinGroupBase.ETH && mainCoinType != coinType)
                {
                    // Token amounts use the token's own decimals while the fee is divided by 10^18
                    // whatever those decimals are; with decimals 6, "2500000" becomes 2.5.
                    exportTransactionDatas.ForEach(row =>
                    {
                        row.amount = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.amount).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, decimals)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                        row.fee = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.fee).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, 18)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                    });
                }
                else if(coinGroup == 10008)
                {
                    // Amount and fee both use 18 decimals: "1500000000000000000" becomes
                    // 1.50000000 before formatting.
                    exportTransactionDatas.ForEach(row =>
                    {
                        row.amount = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.amount).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, 18)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                        row.fee = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.fee).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, 18)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                    });
                }
                else if(coinGroup == (int)BaseCores.Enums.MainCoinGroup.TRC_TOKEN_20 && mainCoinType != coinType)
                {
                    // Token amounts use decimals and the fee uses 6, so a fee of "1000000" becomes
                    // 1; RoundingMode.Down truncates toward zero, so -0.123456789 becomes
                    // -0.12345678.
                    exportTransactionDatas.ForEach(row =>
                    {
                        row.amount = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.amount).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, decimals)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                        row.fee = BaseCores.Globals.Methods.Get3AmountStr(Deveel.Math.BigDecimal.Parse(row.fee).Divide(Zallevan.BaseCores.Globals.Methods.GetPower(10, 6)).SetScale(8, Deveel.Math.RoundingMode.Down).ToPlainString(), 8);
                    });
                }
                // Counts the mapped rows, so it is capped by the 300000 row limit of the query.
                lblCount.Text = exportTransactionDatas.Count.ToString();
                // Binding the new list replaces whatever the grid showed from the previous search.
                gridControl1.DataSource = exportTransactionDatas;
            }
        }

        /// <summary>
        /// Saves only on a left click and only when the last search left at least one row in
        /// exportTransactionDatas.
        /// </summary>
        private void btnExport_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (exportTransactionDatas.Count > 0)
                {
                    Zallevan.BaseCores.Globals.DynamicItems.PubSaveFileDialog.Filter = @"Excel|*.XLS";
                    // The save dialog is shared through DynamicItems, so its filter and file name
                    // are reset on every use to drop values left by other callers.
                    Zallevan.BaseCores.Globals.DynamicItems.PubSaveFileDialog.FileName = "";
                    if (Zallevan.BaseCores.Globals.DynamicItems.PubSaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        try
                        {
                            string path = Zallevan.BaseCores.Globals.DynamicItems.PubSaveFileDialog.FileName;
                            // Writes the grid view, so the file holds the localized captions and
                            // formatted strings shown on screen, not the raw stored values.
                            this.gridView1.ExportToXls(path);
                            MessageCall.ShowAlert(this, Zallevan.BaseCores.Globals.Methods.GetLanguage("ExportBillSucceed"), Zallevan.BaseCores.Commons.MessageType.Success);
                        }
                        catch(Exception ex)
                        {
                            // Any failure while writing is reported with the exception message on
                            // a new line under the localized failure text.
                            MessageCall.ShowAlert(this, Zallevan.BaseCores.Globals.Methods.GetLanguage("ExportBillFaileed") + "\r\n" + ex.Message, Zallevan.BaseCores.Commons.MessageType.Alert);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs every 5 seconds. GetProcessById throws when no process has that id. The exception
        /// is swallowed so process stays null, and the form then closes. Mono may instead hand back
        /// the ended process once it has been looked up before, hence HasExited.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // -1 means no parent was given, so the form never closes itself.
                if (parentProcessId != -1)
                {
                    Process process = null;
                    try
                    {
                        process = Process.GetProcessById(parentProcessId);
                    }
                    catch { }
                    if (process == null || process.HasExited)
                    {
                        Close();
                    }
                    // A new Process object is fetched on every tick, so each one is disposed here;
                    // when the lookup failed it is null and nothing is disposed.
                    process?.Dispose();
                }
            }
            catch { }
        }
    }
}

using DevExpress.XtraGrid;
using Zallevan.BaseControls.Controls;

namespace Zallevan.BillExportForm
{
    partial class BillExportForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BillExportForm));
            this.btnSearch = new DSkin.Controls.DSkinButton();
            this.baseFormHeader1 = new Zallevan.BaseControls.Controls.BaseFormHeader();
            this.panelControl18 = new DevExpress.XtraEditors.PanelControl();
            this.btnExport = new DSkin.Controls.DSkinButton();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.lblSearchBefore = new DSkin.Controls.DSkinLabel();
            this.lblCount = new DSkin.Controls.DSkinLabel();
            this.lblSearchAfter = new DSkin.Controls.DSkinLabel();
            this.lblToAddress = new DSkin.Controls.DSkinLabel();
            this.lblTradeTime = new DSkin.Controls.DSkinLabel();
            this.lblTradeStatus = new DSkin.Controls.DSkinLabel();
            this.lblBusinessType = new DSkin.Controls.DSkinLabel();
            this.lblTradeType = new DSkin.Controls.DSkinLabel();
            this.randDateEdit2 = new Zallevan.BaseControls.Controls.RandDateEdit();
            this.comboBoxStatus = new Zallevan.BaseControls.Controls.RandComboBoxEdit();
            this.randDateEdit1 = new Zallevan.BaseControls.Controls.RandDateEdit();
            this.comboBoxType = new Zallevan.BaseControls.Controls.RandComboBoxEdit();
            this.dSkinLabel10 = new DSkin.Controls.DSkinLabel();
            this.comboBoxBusinessType = new Zallevan.BaseControls.Controls.RandComboBoxEdit();
            this.tbTxidStr = new Zallevan.BaseControls.Controls.NewWaterTextBox();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.defaultLookAndFeel1 = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            this.timer1 = new System.Windows.Forms.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl18)).BeginInit();
            this.panelControl18.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSearch
            // 
            this.btnSearch.AdaptImage = true;
            this.btnSearch.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(155)))), ((int)(((byte)(255)))));
            this.btnSearch.ButtonBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(155)))), ((int)(((byte)(255)))));
            this.btnSearch.ButtonBorderWidth = 1;
            this.btnSearch.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSearch.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSearch.ForeColor = System.Drawing.Color.White;
            this.btnSearch.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(165)))), ((int)(((byte)(255)))));
            this.btnSearch.HoverImage = null;
            this.btnSearch.Location = new System.Drawing.Point(37, 246);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.NormalImage = null;
            this.btnSearch.PressColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(142)))), ((int)(((byte)(255)))));
            this.btnSearch.PressedImage = null;
            this.btnSearch.Radius = 10;
            this.btnSearch.ShowButtonBorder = true;
            this.btnSearch.Size = new System.Drawing.Size(76, 28);
            this.btnSearch.TabIndex = 29;
            this.btnSearch.Text = "查询";
            this.btnSearch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnSearch.TextPadding = 0;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.btnSearch.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnSearch_MouseClick);
            // 
            // baseFormHeader1
            // 
            this.baseFormHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.baseFormHeader1.HeaderImage = ((System.Drawing.Image)(resources.GetObject("baseFormHeader1.HeaderImage")));
            this.baseFormHeader1.HeaderTitle = "详细信息";
            this.baseFormHeader1.Location = new System.Drawing.Point(0, 0);
            this.baseFormHeader1.Name = "baseFormHeader1";
            this.baseFormHeader1.ShowHeadImage = false;
            this.baseFormHeader1.ShowMenu = false;
            this.baseFormHeader1.Size = new System.Drawing.Size(551, 46);
            this.baseFormHeader1.TabIndex = 30;
            this.baseFormHeader1.useCloseToHide = false;
            // 
            // panelControl18
            // 
            this.panelControl18.Appearance.BackColor = System.Drawing.Color.White;
            this.panelControl18.Appearance.Options.UseBackColor = true;
            this.panelControl18.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl18.Controls.Add(this.btnExport);
            this.panelControl18.Controls.Add(this.panelControl1);
            this.panelControl18.Controls.Add(this.lblToAddress);
            this.panelControl18.Controls.Add(this.lblTradeTime);
            this.panelControl18.Controls.Add(this.lblTradeStatus);
            this.panelControl18.Controls.Add(this.btnSearch);
            this.panelControl18.Controls.Add(this.lblBusinessType);
            this.panelControl18.Controls.Add(this.lblTradeType);
            this.panelControl18.Controls.Add(this.randDateEdit2);
            this.panelControl18.Controls.Add(this.comboBoxStatus);
            this.panelControl18.Controls.Add(this.randDateEdit1);
            this.panelControl18.Controls.Add(this.comboBoxType);
            this.panelControl18.Controls.Add(this.dSkinLabel10);
            this.panelControl18.Controls.Add(this.comboBoxBusinessType);
            this.panelControl18.Controls.Add(this.tbTxidStr);
            this.panelControl18.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl18.Location = new System.Drawing.Point(0, 46);
            this.panelControl18.Name = "panelControl18";
            this.panelControl18.Size = new System.Drawing.Size(551, 299);
            this.panelControl18.TabIndex = 32;
            // 
            // btnExport
            // 
            this.btnExport.AdaptImage = true;
            this.btnExport.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(155)))), ((int)(((byte)(255)))));
            this.btnExport.ButtonBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(155)))), ((int)(((byte)(255)))));
            this.btnExport.ButtonBorderWidth = 1;
            this.btnExport.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnExport.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnExport.ForeColor = System.Drawing.Color.White;
            this.btnExport.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(165)))), ((int)(((byte)(255)))));
            this.btnExport.HoverImage = null;
            this.btnExport.Location = new System.Drawing.Point(135, 246);
            this.btnExport.Name = "btnExport";
            this.btnExport.NormalImage = null;
            this.btnExport.PressColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(142)))), ((int)(((byte)(255)))));
            this.btnExport.PressedImage = null;
            this.btnExport.Radius = 10;
            this.btnExport.ShowButtonBorder = true;
            this.btnExport.Size = new System.Drawing.Size(76, 28);
            this.btnExport.TabIndex = 60;
            this.btnExport.Text = "导出";
            this.btnExport.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnExport.TextPadding = 0;
            this.btnExport.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnExport_MouseClick);
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.White;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.lblSearchBefore);
            this.panelControl1.Controls.Add(this.lblCount);
            this.panelControl1.Controls.Add(this.lblSearchAfter);
            this.panelControl1.Location = new System.Drawing.Point(220, 246);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(306, 28);
            this.panelControl1.TabIndex = 59;
            // 
            // lblSearchBefore
            // 
            this.lblSearchBefore.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblSearchBefore.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSearchBefore.ForeColor = System.Drawing.Color.DimGray;
            this.lblSearchBefore.Location = new System.Drawing.Point(181, 0);
            this.lblSearchBefore.Name = "lblSearchBefore";
            this.lblSearchBefore.Size = new System.Drawing.Size(63, 28);
            this.lblSearchBefore.TabIndex = 61;
            this.lblSearchBefore.Text = "共查询到";
            this.lblSearchBefore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCount
            // 
            this.lblCount.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblCount.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(138)))), ((int)(((byte)(255)))));
            this.lblCount.Location = new System.Drawing.Point(244, 0);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(14, 28);
            this.lblCount.TabIndex = 60;
            this.lblCount.Text = "0";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSearchAfter
            // 
            this.lblSearchAfter.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblSearchAfter.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSearchAfter.ForeColor = System.Drawing.Color.DimGray;
            this.lblSearchAfter.Location = new System.Drawing.Point(258, 0);
            this.lblSearchAfter.Name = "lblSearchAfter";
            this.lblSearchAfter.Size = new System.Drawing.Size(48, 28);
            this.lblSearchAfter.TabIndex = 59;
            this.lblSearchAfter.Text = "条数据";
            this.lblSearchAfter.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblToAddress
            // 
            this.lblToAddress.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblToAddress.ForeColor = System.Drawing.Color.DimGray;
            this.lblToAddress.Location = new System.Drawing.Point(37, 179);
            this.lblToAddress.Name = "lblToAddress";
            this.lblToAddress.Size = new System.Drawing.Size(63, 21);
            this.lblToAddress.TabIndex = 58;
            this.lblToAddress.Text = "到账地址";
            this.lblToAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTradeTime
            // 
            this.lblTradeTime.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTradeTime.ForeColor = System.Drawing.Color.DimGray;
            this.lblTradeTime.Location = new System.Drawing.Point(37, 127);
            this.lblTradeTime.Name = "lblTradeTime";
            this.lblTradeTime.Size = new System.Drawing.Size(63, 21);
            this.lblTradeTime.TabIndex = 57;
            this.lblTradeTime.Text = "交易时间";
            this.lblTradeTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTradeStatus
            // 
            this.lblTradeStatus.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTradeStatus.ForeColor = System.Drawing.Color.DimGray;
            this.lblTradeStatus.Location = new System.Drawing.Point(37, 75);
            this.lblTradeStatus.Name = "lblTradeStatus";
            this.lblTradeStatus.Size = new System.Drawing.Size(63, 21);
            this.lblTradeStatus.TabIndex = 56;
            this.lblTradeStatus.Text = "交易状态";
            this.lblTradeStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblBusinessType
            // 
            this.lblBusinessType.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblBusinessType.ForeColor = System.Drawing.Color.DimGray;
            this.lblBusinessType.Location = new System.Drawing.Point(301, 24);
            this.lblBusinessType.Name = "lblBusinessType";
            this.lblBusinessType.Size = new System.Drawing.Size(63, 21);
            this.lblBusinessType.TabIndex = 55;
            this.lblBusinessType.Text = "业务类型";
            this.lblBusinessType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTradeType
            // 
            this.lblTradeType.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTradeType.ForeColor = System.Drawing.Color.DimGray;
            this.lblTradeType.Location = new System.Drawing.Point(37, 24);
            this.lblTradeType.Name = "lblTradeType";
            this.lblTradeType.Size = new System.Drawing.Size(63, 21);
            this.lblTradeType.TabIndex = 54;
            this.lblTradeType.Text = "交易类型";
            this.lblTradeType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // randDateEdit2
            // 
            this.randDateEdit2.AllowFocused = false;
            this.randDateEdit2.BackColor = System.Drawing.Color.Transparent;
            this.randDateEdit2.BaseColor = System.Drawing.Color.White;
            this.randDateEdit2.ButtonColor = System.Drawing.Color.White;
            this.randDateEdit2.ButtonText = null;
            this.randDateEdit2.CornerRadius = 5;
            this.randDateEdit2.DateTime = new System.DateTime(((long)(0)));
            this.randDateEdit2.EditValue = "";
            this.randDateEdit2.GlowColor = System.Drawing.Color.White;
            this.randDateEdit2.InnerBoardColor = System.Drawing.Color.White;
            this.randDateEdit2.Location = new System.Drawing.Point(332, 124);
            this.randDateEdit2.Name = "randDateEdit2";
            this.randDateEdit2.OuterBoardColor = System.Drawing.Color.Gainsboro;
            this.randDateEdit2.RandComboBoxFont = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.randDateEdit2.RandComboBoxForeColor = System.Drawing.Color.DimGray;
            this.randDateEdit2.ShowDropDownButton = false;
            this.randDateEdit2.Size = new System.Drawing.Size(194, 28);
            this.randDateEdit2.TabIndex = 42;
            this.randDateEdit2.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.randDateEdit2.TextPoint = new System.Drawing.Point(2, 2);
            // 
            // comboBoxStatus
            // 
            this.comboBoxStatus.AllowFocused = false;
            this.comboBoxStatus.BackColor = System.Drawing.Color.Transparent;
            this.comboBoxStatus.BaseColor = System.Drawing.Color.White;
            this.comboBoxStatus.ButtonColor = System.Drawing.Color.White;
            this.comboBoxStatus.ButtonText = null;
            this.comboBoxStatus.CornerRadius = 5;
            this.comboBoxStatus.DropDowStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxStatus.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxStatus.GlowColor = System.Drawing.Color.White;
            this.comboBoxStatus.InnerBoardColor = System.Drawing.Color.White;
            this.comboBoxStatus.Location = new System.Drawing.Point(106, 72);
            this.comboBoxStatus.Name = "comboBoxStatus";
            this.comboBoxStatus.OuterBoardColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxStatus.RandComboBoxFont = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxStatus.RandComboBoxForeColor = System.Drawing.Color.DimGray;
            this.comboBoxStatus.SelectedItem = null;
            this.comboBoxStatus.SelectedValue = null;
            this.comboBoxStatus.SelectIndex = -1;
            this.comboBoxStatus.ShowDropDownButton = true;
            this.comboBoxStatus.Size = new System.Drawing.Size(156, 28);
            this.comboBoxStatus.TabIndex = 38;
            this.comboBoxStatus.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxStatus.TextPoint = new System.Drawing.Point(2, 2);
            // 
            // randDateEdit1
            // 
            this.randDateEdit1.AllowFocused = false;
            this.randDateEdit1.BackColor = System.Drawing.Color.Transparent;
            this.randDateEdit1.BaseColor = System.Drawing.Color.White;
            this.randDateEdit1.ButtonColor = System.Drawing.Color.White;
            this.randDateEdit1.ButtonText = null;
            this.randDateEdit1.CornerRadius = 5;
            this.randDateEdit1.DateTime = new System.DateTime(((long)(0)));
            this.randDateEdit1.EditValue = "";
            this.randDateEdit1.GlowColor = System.Drawing.Color.White;
            this.randDateEdit1.InnerBoardColor = System.Drawing.Color.White;
            this.randDateEdit1.Location = new System.Drawing.Point(106, 124);
            this.randDateEdit1.Name = "randDateEdit1";
            this.randDateEdit1.OuterBoardColor = System.Drawing.Color.Gainsboro;
            this.randDateEdit1.RandComboBoxFont = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.randDateEdit1.RandComboBoxForeColor = System.Drawing.Color.DimGray;
            this.randDateEdit1.ShowDropDownButton = false;
            this.randDateEdit1.Size = new System.Drawing.Size(194, 28);
            this.randDateEdit1.TabIndex = 41;
            this.randDateEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.randDateEdit1.TextPoint = new System.Drawing.Point(2, 2);
            // 
            // comboBoxType
            // 
            this.comboBoxType.AllowFocused = false;
            this.comboBoxType.BackColor = System.Drawing.Color.Transparent;
            this.comboBoxType.BaseColor = System.Drawing.Color.White;
            this.comboBoxType.ButtonColor = System.Drawing.Color.White;
            this.comboBoxType.ButtonText = null;
            this.comboBoxType.CornerRadius = 5;
            this.comboBoxType.DropDowStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxType.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxType.GlowColor = System.Drawing.Color.White;
            this.comboBoxType.InnerBoardColor = System.Drawing.Color.White;
            this.comboBoxType.Location = new System.Drawing.Point(106, 21);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.OuterBoardColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxType.RandComboBoxFont = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxType.RandComboBoxForeColor = System.Drawing.Color.DimGray;
            this.comboBoxType.SelectedItem = null;
            this.comboBoxType.SelectedValue = null;
            this.comboBoxType.SelectIndex = -1;
            this.comboBoxType.ShowDropDownButton = true;
            this.comboBoxType.Size = new System.Drawing.Size(156, 28);
            this.comboBoxType.TabIndex = 39;
            this.comboBoxType.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxType.TextPoint = new System.Drawing.Point(2, 2);
            // 
            // dSkinLabel10
            // 
            this.dSkinLabel10.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dSkinLabel10.ForeColor = System.Drawing.Color.DimGray;
            this.dSkinLabel10.Location = new System.Drawing.Point(307, 127);
            this.dSkinLabel10.Name = "dSkinLabel10";
            this.dSkinLabel10.Size = new System.Drawing.Size(18, 21);
            this.dSkinLabel10.TabIndex = 36;
            this.dSkinLabel10.Text = "--";
            this.dSkinLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxBusinessType
            // 
            this.comboBoxBusinessType.AllowFocused = false;
            this.comboBoxBusinessType.BackColor = System.Drawing.Color.Transparent;
            this.comboBoxBusinessType.BaseColor = System.Drawing.Color.White;
            this.comboBoxBusinessType.ButtonColor = System.Drawing.Color.White;
            this.comboBoxBusinessType.ButtonText = null;
            this.comboBoxBusinessType.CornerRadius = 5;
            this.comboBoxBusinessType.DropDowStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxBusinessType.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxBusinessType.GlowColor = System.Drawing.Color.White;
            this.comboBoxBusinessType.InnerBoardColor = System.Drawing.Color.White;
            this.comboBoxBusinessType.Location = new System.Drawing.Point(370, 21);
            this.comboBoxBusinessType.Name = "comboBoxBusinessType";
            this.comboBoxBusinessType.OuterBoardColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxBusinessType.RandComboBoxFont = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxBusinessType.RandComboBoxForeColor = System.Drawing.Color.DimGray;
            this.comboBoxBusinessType.SelectedItem = null;
            this.comboBoxBusinessType.SelectedValue = null;
            this.comboBoxBusinessType.SelectIndex = -1;
            this.comboBoxBusinessType.ShowDropDownButton = true;
            this.comboBoxBusinessType.Size = new System.Drawing.Size(156, 28);
            this.comboBoxBusinessType.TabIndex = 33;
            this.comboBoxBusinessType.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxBusinessType.TextPoint = new System.Drawing.Point(2, 2);
            // 
            // tbTxidStr
            // 
            this.tbTxidStr.BackColor = System.Drawing.Color.Transparent;
            this.tbTxidStr.BitmapCache = false;
            this.tbTxidStr.BorderColor = System.Drawing.Color.Gainsboro;
            this.tbTxidStr.EmptyTextTip = "请输入到账地址、TXID、业务流水号进行查询";
            this.tbTxidStr.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.tbTxidStr.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.tbTxidStr.ForeColor = System.Drawing.Color.DimGray;
            this.tbTxidStr.IsZallevanPassword = false;
            this.tbTxidStr.Location = new System.Drawing.Point(106, 176);
            this.tbTxidStr.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tbTxidStr.Multiline = false;
            this.tbTxidStr.Name = "tbTxidStr";
            this.tbTxidStr.NText = "";
            this.tbTxidStr.PasswordChar = '\0';
            this.tbTxidStr.Radius = 5;
            this.tbTxidStr.ReadOnly = false;
            this.tbTxidStr.RightBottom = ((System.Drawing.Image)(resources.GetObject("tbTxidStr.RightBottom")));
            this.tbTxidStr.SelectionLength = 0;
            this.tbTxidStr.ShowBorder = true;
            this.tbTxidStr.Size = new System.Drawing.Size(420, 30);
            this.tbTxidStr.TabIndex = 24;
            this.tbTxidStr.TestForeColor = System.Drawing.Color.DimGray;
            this.tbTxidStr.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.tbTxidStr.TextFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tbTxidStr.TextOffest = 6;
            this.tbTxidStr.TextPoint = new System.Drawing.Point(6, 0);
            this.tbTxidStr.WaterFont = null;
            this.tbTxidStr.WaterTextOffset = new System.Drawing.Point(0, 0);
            // 
            // gridControl1
            // 
            this.gridControl1.Location = new System.Drawing.Point(172, 505);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.gridControl1.Size = new System.Drawing.Size(1049, 320);
            this.gridControl1.TabIndex = 33;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            this.gridView1.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsBehavior.ReadOnly = true;
            this.gridView1.OptionsFind.SearchInPreview = true;
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsView.ShowFooter = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // defaultLookAndFeel1
            // 
            this.defaultLookAndFeel1.LookAndFeel.SkinName = "Office 2016 Colorful";
            // 
            // timer1
            // 
            this.timer1.Interval = 5000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // BillExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(551, 353);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.panelControl18);
            this.Controls.Add(this.baseFormHeader1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BillExportForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "详细信息";
            this.Load += new System.EventHandler(this.BillExportForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl18)).EndInit();
            this.panelControl18.ResumeLayout(false);
            this.panelControl18.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DSkin.Controls.DSkinButton btnSearch;
        private BaseFormHeader baseFormHeader1;
        private DevExpress.XtraEditors.PanelControl panelControl18;
        private NewWaterTextBox tbTxidStr;
        private RandDateEdit randDateEdit2;
        private RandDateEdit randDateEdit1;
        private RandComboBoxEdit comboBoxType;
        private RandComboBoxEdit comboBoxStatus;
        private DSkin.Controls.DSkinLabel dSkinLabel10;
        private RandComboBoxEdit comboBoxBusinessType;
        private DSkin.Controls.DSkinLabel lblTradeStatus;
        private DSkin.Controls.DSkinLabel lblBusinessType;
        private DSkin.Controls.DSkinLabel lblTradeType;
        private DSkin.Controls.DSkinLabel lblTradeTime;
        private DSkin.Controls.DSkinLabel lblToAddress;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DSkin.Controls.DSkinLabel lblSearchAfter;
        private DSkin.Controls.DSkinLabel lblSearchBefore;
        private DSkin.Controls.DSkinLabel lblCount;
        private DSkin.Controls.DSkinButton btnExport;
        private GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        public DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel1;
        private System.Windows.Forms.Timer timer1;
    }
}

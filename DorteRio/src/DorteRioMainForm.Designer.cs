namespace DorteRio
{
    partial class DorteRioMainForm
    {
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Disposes resources used by the form.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.languageGroupBox = new System.Windows.Forms.GroupBox();
            this.cropMethodGroupBox = new System.Windows.Forms.GroupBox();
            this.marginColorButton = new System.Windows.Forms.Button();
            this.ratioGroupBox = new System.Windows.Forms.GroupBox();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.setWallpaperMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restoreWallpaperToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.cropMethodMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ratioMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rotateRightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mirrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.prevToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.settingsPanel = new System.Windows.Forms.Panel();
            this.loadedPictureGroupBox = new System.Windows.Forms.GroupBox();
            this.mirrorButton = new System.Windows.Forms.Button();
            this.rotateButton = new System.Windows.Forms.Button();
            this.fileNameTextBox = new System.Windows.Forms.TextBox();
            this.imageAspectRatioLabel = new System.Windows.Forms.Label();
            this.imageSizeLabel = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.moveRightButton = new System.Windows.Forms.Button();
            this.moveTopButton = new System.Windows.Forms.Button();
            this.moveLeftButton = new System.Windows.Forms.Button();
            this.moveDownButton = new System.Windows.Forms.Button();
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.clientPanel.SuspendLayout();
            this.cropMethodGroupBox.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.settingsPanel.SuspendLayout();
            this.loadedPictureGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // clientPanel
            // 
            this.clientPanel.Controls.Add(this.moveDownButton);
            this.clientPanel.Controls.Add(this.moveLeftButton);
            this.clientPanel.Controls.Add(this.moveTopButton);
            this.clientPanel.Controls.Add(this.moveRightButton);
            this.clientPanel.Controls.Add(this.richTextBox);
            this.clientPanel.Controls.Add(this.settingsPanel);
            this.clientPanel.Size = new System.Drawing.Size(656, 272);
            // 
            // languageGroupBox
            // 
            this.languageGroupBox.Location = new System.Drawing.Point(281, 17);
            this.languageGroupBox.Name = "languageGroupBox";
            this.languageGroupBox.Size = new System.Drawing.Size(176, 76);
            this.languageGroupBox.TabIndex = 14;
            this.languageGroupBox.TabStop = false;
            this.languageGroupBox.Text = "Language";
            // 
            // cropMethodGroupBox
            // 
            this.cropMethodGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cropMethodGroupBox.Controls.Add(this.marginColorButton);
            this.cropMethodGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cropMethodGroupBox.Location = new System.Drawing.Point(12, 155);
            this.cropMethodGroupBox.Name = "cropMethodGroupBox";
            this.cropMethodGroupBox.Size = new System.Drawing.Size(226, 73);
            this.cropMethodGroupBox.TabIndex = 2;
            this.cropMethodGroupBox.TabStop = false;
            this.cropMethodGroupBox.Text = "Crop method";
            // 
            // marginColorButton
            // 
            this.marginColorButton.AllowDrop = true;
            this.marginColorButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.marginColorButton.BackColor = System.Drawing.Color.White;
            this.marginColorButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.marginColorButton.Location = new System.Drawing.Point(162, 50);
            this.marginColorButton.Name = "marginColorButton";
            this.marginColorButton.Size = new System.Drawing.Size(58, 17);
            this.marginColorButton.TabIndex = 0;
            this.marginColorButton.TabStop = false;
            this.toolTip.SetToolTip(this.marginColorButton, global::DorteRio.DorteRioMainForm.CLICK_HERE_TO_CHANGE_MARGIN_COLOR);
            this.marginColorButton.UseVisualStyleBackColor = false;
            this.marginColorButton.Click += new System.EventHandler(this.MarginColorButtonClick);
            // 
            // ratioGroupBox
            // 
            this.ratioGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ratioGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ratioGroupBox.Location = new System.Drawing.Point(12, 237);
            this.ratioGroupBox.Name = "ratioGroupBox";
            this.ratioGroupBox.Size = new System.Drawing.Size(226, 280);
            this.ratioGroupBox.TabIndex = 3;
            this.ratioGroupBox.TabStop = false;
            this.ratioGroupBox.Text = "Desired aspect ratio, resolution";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openMenuItem,
            this.saveMenuItem,
            this.toolStripMenuItem1,
            this.copyMenuItem,
            this.pasteToolStripMenuItem,
            this.toolStripMenuItem4,
            this.setWallpaperMenuItem,
            this.restoreWallpaperToolStripMenuItem,
            this.toolStripMenuItem2,
            this.cropMethodMenuItem,
            this.ratioMenuItem,
            this.rotateRightToolStripMenuItem,
            this.mirrorToolStripMenuItem,
            this.toolStripMenuItem3,
            this.prevToolStripMenuItem,
            this.nextToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(236, 314);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStripOpening);
            // 
            // openMenuItem
            // 
            this.openMenuItem.Name = "openMenuItem";
            this.openMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control)));
            this.openMenuItem.Size = new System.Drawing.Size(235, 22);
            this.openMenuItem.Text = "Open...";
            this.openMenuItem.Click += new System.EventHandler(this.DoOpen);
            // 
            // saveMenuItem
            // 
            this.saveMenuItem.Name = "saveMenuItem";
            this.saveMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control)));
            this.saveMenuItem.Size = new System.Drawing.Size(235, 22);
            this.saveMenuItem.Text = "Save as...";
            this.saveMenuItem.Click += new System.EventHandler(this.DoSave);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(232, 6);
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.Name = "copyMenuItem";
            this.copyMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.copyMenuItem.Size = new System.Drawing.Size(235, 22);
            this.copyMenuItem.Text = "Copy";
            this.copyMenuItem.Click += new System.EventHandler(this.DoCopy);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control)));
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.DoPaste);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(232, 6);
            // 
            // setWallpaperMenuItem
            // 
            this.setWallpaperMenuItem.Name = "setWallpaperMenuItem";
            this.setWallpaperMenuItem.Size = new System.Drawing.Size(235, 22);
            this.setWallpaperMenuItem.Text = "Set as desktop wallpaper";
            this.setWallpaperMenuItem.Click += new System.EventHandler(this.DoSetWallpaper);
            // 
            // restoreWallpaperToolStripMenuItem
            // 
            this.restoreWallpaperToolStripMenuItem.Name = "restoreWallpaperToolStripMenuItem";
            this.restoreWallpaperToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.restoreWallpaperToolStripMenuItem.Text = "Restore wallpaper";
            this.restoreWallpaperToolStripMenuItem.Visible = false;
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(232, 6);
            // 
            // cropMethodMenuItem
            // 
            this.cropMethodMenuItem.Name = "cropMethodMenuItem";
            this.cropMethodMenuItem.Size = new System.Drawing.Size(235, 22);
            this.cropMethodMenuItem.Text = "Crop method";
            // 
            // ratioMenuItem
            // 
            this.ratioMenuItem.Name = "ratioMenuItem";
            this.ratioMenuItem.Size = new System.Drawing.Size(235, 22);
            this.ratioMenuItem.Text = "Desired aspect ratio, resolution";
            // 
            // rotateRightToolStripMenuItem
            // 
            this.rotateRightToolStripMenuItem.Name = "rotateRightToolStripMenuItem";
            this.rotateRightToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Control)));
            this.rotateRightToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.rotateRightToolStripMenuItem.Text = "Rotate";
            this.rotateRightToolStripMenuItem.ToolTipText = "Rotate the original image";
            this.rotateRightToolStripMenuItem.Click += new System.EventHandler(this.RotateRightToolStripMenuItemClick);
            // 
            // mirrorToolStripMenuItem
            // 
            this.mirrorToolStripMenuItem.Name = "mirrorToolStripMenuItem";
            this.mirrorToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Alt)));
            this.mirrorToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.mirrorToolStripMenuItem.Text = "Horizontal flip";
            this.mirrorToolStripMenuItem.Click += new System.EventHandler(this.MirrorToolStripMenuItemClick);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(232, 6);
            // 
            // prevToolStripMenuItem
            // 
            this.prevToolStripMenuItem.Name = "prevToolStripMenuItem";
            this.prevToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Prior | System.Windows.Forms.Keys.Control)));
            this.prevToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.prevToolStripMenuItem.Text = "Previous file";
            this.prevToolStripMenuItem.Click += new System.EventHandler(this.DoPrevFile);
            // 
            // nextToolStripMenuItem
            // 
            this.nextToolStripMenuItem.Name = "nextToolStripMenuItem";
            this.nextToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Next | System.Windows.Forms.Keys.Control)));
            this.nextToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.nextToolStripMenuItem.Text = "Next file";
            this.nextToolStripMenuItem.Click += new System.EventHandler(this.DoNextFile);
            // 
            // colorDialog
            // 
            this.colorDialog.AnyColor = true;
            this.colorDialog.Color = System.Drawing.Color.White;
            // 
            // settingsPanel
            // 
            this.settingsPanel.Controls.Add(this.loadedPictureGroupBox);
            this.settingsPanel.Controls.Add(this.languageGroupBox);
            this.settingsPanel.Controls.Add(this.cropMethodGroupBox);
            this.settingsPanel.Controls.Add(this.ratioGroupBox);
            this.settingsPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.settingsPanel.Location = new System.Drawing.Point(0, 0);
            this.settingsPanel.Name = "settingsPanel";
            this.settingsPanel.Size = new System.Drawing.Size(241, 272);
            this.settingsPanel.TabIndex = 0;
            // 
            // loadedPictureGroupBox
            // 
            this.loadedPictureGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.loadedPictureGroupBox.Controls.Add(this.mirrorButton);
            this.loadedPictureGroupBox.Controls.Add(this.rotateButton);
            this.loadedPictureGroupBox.Controls.Add(this.fileNameTextBox);
            this.loadedPictureGroupBox.Controls.Add(this.imageAspectRatioLabel);
            this.loadedPictureGroupBox.Controls.Add(this.imageSizeLabel);
            this.loadedPictureGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.loadedPictureGroupBox.Location = new System.Drawing.Point(12, 12);
            this.loadedPictureGroupBox.Name = "loadedPictureGroupBox";
            this.loadedPictureGroupBox.Size = new System.Drawing.Size(226, 137);
            this.loadedPictureGroupBox.TabIndex = 1;
            this.loadedPictureGroupBox.TabStop = false;
            this.loadedPictureGroupBox.Text = "Picture information";
            // 
            // mirrorButton
            // 
            this.mirrorButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mirrorButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mirrorButton.BackColor = System.Drawing.Color.White;
            this.mirrorButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mirrorButton.Location = new System.Drawing.Point(14, 105);
            this.mirrorButton.Name = "mirrorButton";
            this.mirrorButton.Size = new System.Drawing.Size(206, 23);
            this.mirrorButton.TabIndex = 5;
            this.mirrorButton.TabStop = false;
            this.mirrorButton.Text = "Image mirrored: No";
            this.mirrorButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip.SetToolTip(this.mirrorButton, "Click here to rotate image");
            this.mirrorButton.UseVisualStyleBackColor = false;
            this.mirrorButton.Click += new System.EventHandler(this.MirrorToolStripMenuItemClick);
            // 
            // rotateButton
            // 
            this.rotateButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rotateButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rotateButton.BackColor = System.Drawing.Color.White;
            this.rotateButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rotateButton.Location = new System.Drawing.Point(14, 76);
            this.rotateButton.Name = "rotateButton";
            this.rotateButton.Size = new System.Drawing.Size(206, 23);
            this.rotateButton.TabIndex = 4;
            this.rotateButton.TabStop = false;
            this.rotateButton.Text = "Image orientation:";
            this.rotateButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip.SetToolTip(this.rotateButton, "Click here to rotate image");
            this.rotateButton.UseVisualStyleBackColor = false;
            this.rotateButton.Click += new System.EventHandler(this.RotateRightToolStripMenuItemClick);
            // 
            // fileNameTextBox
            // 
            this.fileNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.fileNameTextBox.Location = new System.Drawing.Point(14, 16);
            this.fileNameTextBox.Name = "fileNameTextBox";
            this.fileNameTextBox.ReadOnly = true;
            this.fileNameTextBox.Size = new System.Drawing.Size(203, 13);
            this.fileNameTextBox.TabIndex = 0;
            this.fileNameTextBox.TabStop = false;
            // 
            // imageAspectRatioLabel
            // 
            this.imageAspectRatioLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imageAspectRatioLabel.Location = new System.Drawing.Point(14, 56);
            this.imageAspectRatioLabel.Name = "imageAspectRatioLabel";
            this.imageAspectRatioLabel.Size = new System.Drawing.Size(204, 13);
            this.imageAspectRatioLabel.TabIndex = 1;
            this.imageAspectRatioLabel.Text = "Image aspect ratio:";
            // 
            // imageSizeLabel
            // 
            this.imageSizeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imageSizeLabel.Location = new System.Drawing.Point(14, 36);
            this.imageSizeLabel.Name = "imageSizeLabel";
            this.imageSizeLabel.Size = new System.Drawing.Size(204, 13);
            this.imageSizeLabel.TabIndex = 2;
            this.imageSizeLabel.Text = "Image size:";
            // 
            // moveRightButton
            // 
            this.moveRightButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.moveRightButton.FlatAppearance.BorderSize = 0;
            this.moveRightButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.moveRightButton.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.moveRightButton.Location = new System.Drawing.Point(4273, 876);
            this.moveRightButton.Name = "moveRightButton";
            this.moveRightButton.Size = new System.Drawing.Size(20, 23);
            this.moveRightButton.TabIndex = 10;
            this.moveRightButton.Text = "®";
            this.toolTip.SetToolTip(this.moveRightButton, global::DorteRio.DorteRioMainForm.MOVE_SEL_TO_THE_RIGHT);
            this.moveRightButton.UseVisualStyleBackColor = true;
            this.moveRightButton.Click += new System.EventHandler(this.MoveRightButtonClick);
            // 
            // moveTopButton
            // 
            this.moveTopButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.moveTopButton.FlatAppearance.BorderSize = 0;
            this.moveTopButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.moveTopButton.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.moveTopButton.Location = new System.Drawing.Point(2251, 3);
            this.moveTopButton.Name = "moveTopButton";
            this.moveTopButton.Size = new System.Drawing.Size(20, 23);
            this.moveTopButton.TabIndex = 11;
            this.moveTopButton.Text = "\u00AD";
            this.toolTip.SetToolTip(this.moveTopButton, global::DorteRio.DorteRioMainForm.MOVE_SEL_TO_THE_TOP);
            this.moveTopButton.UseVisualStyleBackColor = true;
            this.moveTopButton.Click += new System.EventHandler(this.MoveTopButtonClick);
            // 
            // moveLeftButton
            // 
            this.moveLeftButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.moveLeftButton.FlatAppearance.BorderSize = 0;
            this.moveLeftButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.moveLeftButton.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.moveLeftButton.Location = new System.Drawing.Point(247, 867);
            this.moveLeftButton.Name = "moveLeftButton";
            this.moveLeftButton.Size = new System.Drawing.Size(20, 23);
            this.moveLeftButton.TabIndex = 12;
            this.moveLeftButton.Text = "¬";
            this.toolTip.SetToolTip(this.moveLeftButton, global::DorteRio.DorteRioMainForm.MOVE_SEL_TO_THE_LEFT);
            this.moveLeftButton.UseVisualStyleBackColor = true;
            this.moveLeftButton.Click += new System.EventHandler(this.MoveLeftButtonClick);
            // 
            // moveDownButton
            // 
            this.moveDownButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.moveDownButton.FlatAppearance.BorderSize = 0;
            this.moveDownButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.moveDownButton.Font = new System.Drawing.Font("Wingdings", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.moveDownButton.Location = new System.Drawing.Point(2251, 1746);
            this.moveDownButton.Name = "moveDownButton";
            this.moveDownButton.Size = new System.Drawing.Size(20, 23);
            this.moveDownButton.TabIndex = 13;
            this.moveDownButton.Text = "â";
            this.toolTip.SetToolTip(this.moveDownButton, global::DorteRio.DorteRioMainForm.MOVE_SEL_TO_THE_BOTTOM);
            this.moveDownButton.UseVisualStyleBackColor = true;
            this.moveDownButton.Click += new System.EventHandler(this.MoveDownButtonClick);
            // 
            // richTextBox
            // 
            this.richTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox.HideSelection = false;
            this.richTextBox.Location = new System.Drawing.Point(241, 0);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.ReadOnly = true;
            this.richTextBox.Size = new System.Drawing.Size(415, 272);
            this.richTextBox.TabIndex = 9;
            this.richTextBox.Text = "";
            this.richTextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.RichTextBoxLinkClicked);
            // 
            // DorteRioMainForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(656, 566);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "DorteRioMainForm";
            this.Text = "Photo3x2";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainFormFormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DorteRioMainFormKeyDown);
            this.clientPanel.ResumeLayout(false);
            this.cropMethodGroupBox.ResumeLayout(false);
            this.contextMenuStrip.ResumeLayout(false);
            this.settingsPanel.ResumeLayout(false);
            this.loadedPictureGroupBox.ResumeLayout(false);
            this.loadedPictureGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button moveDownButton;
        private System.Windows.Forms.Button moveTopButton;
        private System.Windows.Forms.Button moveLeftButton;
        private System.Windows.Forms.Button moveRightButton;
        
        private System.Windows.Forms.TextBox fileNameTextBox;
        private System.Windows.Forms.Label imageSizeLabel;
        private System.Windows.Forms.Label imageAspectRatioLabel;
        private System.Windows.Forms.GroupBox loadedPictureGroupBox;
        private System.Windows.Forms.Button marginColorButton;
        
        [MilaVia.Dialogs.MMTranslationAttribute(false)]
		private System.Windows.Forms.RichTextBox richTextBox;
        
        private System.Windows.Forms.Panel settingsPanel;
        private System.Windows.Forms.GroupBox languageGroupBox;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.GroupBox cropMethodGroupBox;
        private System.Windows.Forms.GroupBox ratioGroupBox;


        private System.Windows.Forms.ToolStripMenuItem openMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cropMethodMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ratioMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setWallpaperMenuItem;
        private System.Windows.Forms.ToolStripMenuItem restoreWallpaperToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem prevToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nextToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem mirrorToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.Button mirrorButton;
        private System.Windows.Forms.Button rotateButton;
        private System.Windows.Forms.ToolStripMenuItem rotateRightToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip;
    }

}

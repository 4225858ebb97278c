/*
 * Shows a modal error dialog whose message is HTML rendered in an embedded browser. The static
 * ShowDialog looks the error key up in a fixed table of HTML prompts, and a match replaces
 * webBrowser1's content. An unknown key is shown as plain text in a separate frmMsg window, and
 * the dialog keeps its empty placeholder page. Either way, the caller's dialog then opens modally.
 * When shown, the second browser receives a contact-link page and is hidden at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using MsgBoxError;

namespace FenneTec
{
    /// <summary>
    /// 错误提示窗口
    /// </summary>
    public class MsgBoxEx : Form
    {
        private  Process ProcDownload = new Process();
        /// <summary>
        /// Keys are the error types passed as m_key and must match exactly; each value is a
        /// complete HTML document for webBrowser1.
        /// </summary>
        static private Dictionary<string, string> Prompt = new Dictionary<string, string>() 
        { 
             {"获取Xml失败2","<html><head></head><title></title><body><div id='Main' style='font-size:12px;'>您的打印组件启动失败或已损坏。请按以下步骤操作：</br>1.尝试关闭系统，重新登录后点击打印。</br>2.请联系您的网管检查网络是否正常，检查是否有设置拦截<a href='http://www.printportal.example'>http://www.printportal.example</a>。</br>3.重新下载安装最新的功能组件。下载后请退出系统关闭网页再进行安装，安装完成后请重新登录。</br>如以上操作办法不能解决您的问题，请点击系统左侧的”在线客服”咨询解决办法。</div></body></html>"},
             {"获取Xml失败","<html><head></head><title></title><body><div id='Main' style='font-size:12px;'>您的打印组件启动失败或已损坏。请按以下步骤操作：</br>1.尝试关闭系统，重新登录后点击打印。</br>2.请联系您的网管检查网络是否正常，检查是否有设置了网址拦截。</br>3.重新下载安装最新的功能组件。下载后请退出系统关闭网页再进行安装，安装完成后请重新登录。</br>如以上操作办法不能解决您的问题，请点击系统左侧的”在线客服”咨询解决办法。</div></body></html>"},
             {"未包含商品信息","<html><head></head><title></title><body><div id='Main' style='font-size:12px;'>系统检测到您的单证内容未包含商品信息，请检查您的单证内容，如您的单证内容没有问题，请点击系统左侧的”在线客服”咨询解决办法。</div></body></html>"},
             {"打印机不符合要求","<html><head></head><title></title><body><div id='Main' style='font-size:12px;'>您选择的打印机不符合指定机型的要求，请重新选择。</br>eCO打印需要使用专用型号的打印机，目前支持的打印机型号如下：</br>惠普（HP）Laserjet Pro 200 M251n 彩色激光打印机</br>惠普（HP）Color LaserJet Pro M252 彩色激光打印机</br>惠普（HP）Laserjet Pro 400 M451dn 彩色激光打印机</br>惠普（HP）Color LaserJet Professional CP5225dn 彩色激光打印机</br>惠普（HP）LaserJet Enterprise 500 color M551n 彩色激光打印机</br>三星（Samsung）C1810 Series 彩色激光打印机</br>如按要求设置后仍不能解决您的问题，请点击系统左侧的”在线客服”咨询解决办法。</br></div></body></html>"},
             {"组件启动失败","<html><head></head><title></title><body><div id='Main' style='font-size:12px;'>您的打印组件启动失败或是组件已损坏，请重新下载安装功能组件。下载后请退出系统关闭网页再进行安装，安装完成后请重新登录。</br>如以上操作办法不能解决您的问题，请点击系统左侧的”在线客服”咨询解决办法。</div></body></html>"},
             {"AdobeReader","<html><head></head><title></title><body><div id='Main' style='font-size:12px;text-decoration:none;'>检测到你的电脑上没有安装 Adobe 功能组件,这可能会导致无法正常预览打印。点击 <a href='http://aihdownload.adobe.com/bin/live/install_reader11_cn_aaa_aih.exe' style='text-decoration:none;'>[ 下载 ]</a> 立即下载安装Adobe Reader.</br>支持 Adobe Reader 版本：<XI> 9.0 / 10.0 / 11.0 </br></br>如以上操作办法不能解决您的问题，请点击系统左侧的”在线客服”咨询解决办法。</div></body></html>"},
             {"SamsungDriveErr","<html><head></head><title></title><body><div id='Main' style='font-size:12px;text-decoration:none;'>未知的打印机驱动程序来源或驱动程序安装异常，请到官网下载指定驱动。下载地址：<a href='http://download.printportal.example/drive/C1810_Series_WIN_PCL_V3.12.75.04.08.exe' target='_blank' style='text-decoration:none;'>[ 下载地址1 ]</a> </br></br>如以上操作办法不能解决您的问题，请点击系统左侧的”在线客服”咨询解决办法。</div></body></html>"}
        };
        public MsgBoxEx()
        {
            this.InitializeComponent();
            // Gives the browser an empty page so the dialog has content even when the key is not
            // in Prompt.
            this.webBrowser1.DocumentText = "<html><head></head><title></title><body><div id='Main'></div></body></html>";
            
        }

        private void MsgBox_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <param name="m_key">错误类型</param>
        /// <param name="m_frm">错误类</param>
        public static void ShowDialog(string m_key, MsgBoxEx m_frm)
        {
            if (MsgBoxEx.Prompt.ContainsKey(m_key))
            {
                    m_frm.webBrowser1.DocumentText = Prompt[m_key];
            }
            else
            {
                // frmMsg is shown non-modally before the dialog opens, so both windows appear,
                // with the key text followed by a line break.
                frmMsg fm=new frmMsg();
                fm.Msg=m_key+"\r\n";
                fm.Show();
            }
            // Blocks until the dialog closes, normally through button1.
            m_frm.ShowDialog();
        }
        /// <summary>
        /// 窗体显示完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MsgBoxEx_Shown(object sender, EventArgs e)
        {
            webBrowser2.DocumentText = "<html><head></head><title></title><body style='margin:0 0 0 0;'><div id='Main' style=\"\"><a target='_blank' href='http://wpa.qq.com/msgrd?v=1&uin=100000001&site=qq&menu=yes'><img border='0' src='http://wpa.qq.com/pa?p=1:100000001:51' alt='点击这里给我发消息'></a></br></div></body></html>";
            // The contact page is loaded and then hidden, leaving panel2 as a blank white area.
            webBrowser2.Visible = false;
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// button2 is created disabled in InitializeComponent, so this runs only after its Enabled
        /// property is set to true.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // The explorer path is derived from the system folder: a system folder of
            // C:\Windows\System32 gives C:\Windows\explorer.exe, which is started with the
            // download page address as its argument.
            ProcDownload.StartInfo = new ProcessStartInfo(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System)) + "\\explorer.exe", "http://portal.printportal.example/Html/Index?id=Download");
            ProcDownload.Start();
        }


        /// <summary>
        /// Releases the designer components when disposing, then lets the base form dispose the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 507 by 223 fixed dialog: the message browser and icon sit in the top panel,
        /// the hidden contact browser in panel2, and the close and download buttons along the
        /// bottom.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgBoxEx));
            this.panel1 = new System.Windows.Forms.Panel();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.webBrowser2 = new System.Windows.Forms.WebBrowser();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.webBrowser1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(507, 187);
            this.panel1.TabIndex = 0;
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowNavigation = false;
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.Location = new System.Drawing.Point(66, 4);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(438, 180);
            this.webBrowser1.TabIndex = 1;
            this.webBrowser1.WebBrowserShortcutsEnabled = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 48);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.webBrowser2);
            this.panel2.Location = new System.Drawing.Point(63, 186);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(5);
            this.panel2.Size = new System.Drawing.Size(136, 35);
            this.panel2.TabIndex = 1;
            // 
            // webBrowser2
            // 
            this.webBrowser2.AllowNavigation = false;
            this.webBrowser2.AllowWebBrowserDrop = false;
            this.webBrowser2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser2.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser2.Location = new System.Drawing.Point(5, 5);
            this.webBrowser2.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser2.Name = "webBrowser2";
            this.webBrowser2.ScrollBarsEnabled = false;
            this.webBrowser2.Size = new System.Drawing.Size(126, 25);
            this.webBrowser2.TabIndex = 1;
            this.webBrowser2.WebBrowserShortcutsEnabled = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(409, 190);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(86, 27);
            this.button1.TabIndex = 2;
            this.button1.Text = "关闭";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Enabled = false;
            this.button2.Location = new System.Drawing.Point(274, 190);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(129, 27);
            this.button2.TabIndex = 2;
            this.button2.Text = "下载最新组件";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // MsgBoxEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(507, 223);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsgBoxEx";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提示";
            this.Load += new System.EventHandler(this.MsgBox_Load);
            this.Shown += new System.EventHandler(this.MsgBoxEx_Shown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private PictureBox pictureBox1;
        private Panel panel2;
        private Button button1;
        public WebBrowser webBrowser1;
        public WebBrowser webBrowser2;
        private Button button2;
    }
}

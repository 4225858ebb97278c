/*
 * Polls printer "251" through PrinterAPI every CheckPrintStatusTime milliseconds and passes each
 * status to Program.printMsgForm.UpdatePrinterState by Program.context.Send, which blocks the
 * timer thread until that call returns. Calling Dispose before CheckPrinterStatus throws because
 * timer is still null.
 */
using System;
using System.Configuration;
using System.Threading;

namespace FenneTec
{
    public class PrinterStatusTimer
    {
        private Timer timer;
        private int checktime;//ms
        public PrinterStatusTimer() 
        {
            checktime = Int32.Parse(ConfigurationManager.AppSettings["CheckPrintStatusTime"].ToString());
        }

        /// <summary>
        /// 类似于预检查
        /// 需要查询的打印机状态即预打印机（设备号：251）
        /// 把状态更新到本窗口提示
        /// </summary>
        public void CheckPrinterStatus()
        {
            
            LogOperate.WriteDebug("开始检测打印机状态.");
            TimerCallback timerDelegate = new TimerCallback(Execute);
            timer = new Timer(timerDelegate, null, 0, checktime);
        }

        private void Execute(object obj)
        {
            string status = PrinterAPI.GetPrinterStatus("251");           
            Program.context.Send(new SendOrPostCallback(Program.printMsgForm.UpdatePrinterState), status);
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}

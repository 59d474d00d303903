/*
 * Captures microphone audio as 16 kHz, 16-bit mono PCM, streams it over a websocket to a speech
 * service, and for each phrase marked final types both the recognized text and its translation
 * into the focused window. Window_Loaded chooses the default capture device and calls Record,
 * which starts capture and opens the socket. The capture callback fills the shared
 * ProducerConsumerStream, and after the socket opens a background thread drains it in fixed-size
 * chunks. A peak meter closes the window after ten silent seconds, and closing stops capture and
 * the socket, whose close handler reports the elapsed time to RechargeCardTool.
 */
using Newtonsoft.Json;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using s2t_expert.business;
using s2t_expert.config;
using s2t_expert.Model;
using s2t_expert.model;
using s2t_expert.utils;
using System;
using System.Threading;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using WebSocket4Net;

namespace s2t_expert.window
{
    /// <summary>
    /// VoiceTranslateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VoiceTranslateWindow : Window
    {
        /// <summary>
        /// Default capture endpoint, used only for the volume read and the peak meter; WaveIn
        /// records without reference to it.
        /// </summary>
        private MMDevice selectedDevice;
        private float recordLevel;
        /// <summary>
        /// Overwritten when the socket opens; Websocket_Closed uses it to compute how long the
        /// session lasted.
        /// </summary>
        private System.DateTime Websocket_Opened_Time = System.DateTime.Now;
        /// <summary>
        /// Written by CaptureOnDataAvailable and read by the SendAudioData thread.
        /// </summary>
        private ProducerConsumerStream ws = new ProducerConsumerStream();
        private WebSocket4Net.WebSocket websocket;
        /// <summary>
        /// Last time the peak went above 0.01; the silence check counts from this value.
        /// </summary>
        private System.DateTime dateBegin;
        public WaveIn waveSource;

        public VoiceTranslateWindow()
        {
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                MMDeviceEnumerator deviceEnumerator = new MMDeviceEnumerator();
                var devices = deviceEnumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active).ToArray();
                var defaultDevice = deviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Capture, NAudio.CoreAudioApi.Role.Console);
                // If the default device is not among the active endpoints this yields null, and
                // Record fails at the volume read before capture starts, showing the error.
                selectedDevice = devices.FirstOrDefault(c => c.ID == defaultDevice.ID);
                Record();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        private void Stop()
        {
            try
            {
                if (waveSource != null)
                {
                    // StopRecording leads to RecordingStopped, and OnRecordingStopped disposes the
                    // WaveIn there.
                    waveSource.StopRecording();
                }
                if (websocket != null)
                {
                    // Closing the socket triggers Websocket_Closed and ends the sender loop at its
                    // next state check.
                    websocket.Close();
                }
            }
            catch
            {
            }
        }

        public void Record()
        {
            try
            {
                // If AuthorityUtils denies the right, neither capture nor the socket starts, and
                // the window remains open.
                if (!AuthorityUtils.IsHasRight())
                {
                    return;
                }
                dateBegin = System.DateTime.Now;
                waveSource = new WaveIn();
                // 16000 Hz × 2 bytes × 1 channel gives 32000 bytes of PCM per second written into
                // ws.
                waveSource.WaveFormat = new WaveFormat(16000, 16, 1);
                recordLevel = selectedDevice.AudioEndpointVolume.MasterVolumeLevelScalar;
                waveSource.RecordingStopped += OnRecordingStopped;
                waveSource.DataAvailable += CaptureOnDataAvailable;
                // Recording begins before the socket connects; bytes captured meanwhile stay in ws
                // until SendAudioData starts reading.
                waveSource.StartRecording();
                string APPID = ConfigMy.APPID;
                string SECRET_KEY = ConfigMy.SECRET_KEY;
                RechargeCard rechargeCardByS2T = RechargeCardTool.getRechargeCardByS2T();
                // A recharge card's encrypted app id and secret, decrypted with AESPW, take
                // precedence over the ConfigMy values.
                if (rechargeCardByS2T != null)
                {
                    APPID = AESUtil.AesDecrypt(rechargeCardByS2T.appId, AESUtil.AESPW);
                    SECRET_KEY = AESUtil.AesDecrypt(rechargeCardByS2T.secretKey, AESUtil.AESPW);
                }
                string urlstr = ConfigMy.BASE_URL + IFlyAuthorizationUtil.getHandShakeParams(APPID, SECRET_KEY);
                websocket = new WebSocket4Net.WebSocket(urlstr);
                websocket.Opened += Websocket_Opened;
                websocket.Error += Websocket_Error;
                websocket.Closed += Websocket_Closed;
                websocket.MessageReceived += Websocket_MessageReceived;
                // Open does not wait for the connection; audio starts flowing only from
                // Websocket_Opened.
                websocket.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Raised on a socket thread. Only results with st.type "0" are typed and translated; every
        /// result is printed, and failures are written to the console.
        /// </summary>
        private void Websocket_MessageReceived(object sender, WebSocket4Net.MessageReceivedEventArgs e)
        {
            try
            {
                Cn resultCn = IFlyWebSocketContent.getContent(e.Message);
                Console.WriteLine(resultCn.result);
                if ("0".Equals(resultCn.st.type))
                {
                    ShowResultAndTranslate(resultCn.result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void ShowResultAndTranslate(string result)
        {
            try
            {
                // The phrase is percent-encoded into the i parameter of a web translation request,
                // and the reply is passed to YouDaoUtil.translateResult.
                string htmlStr = Util.OperateHttpWeb.GetUrltoHtml(@"http://fanyi.youdao.com/translate?&doctype=json&type=AUTO&i=" + Uri.EscapeDataString(result), "utf-8");
                string datastr = YouDaoUtil.translateResult(htmlStr);
                // SendKeys types into whichever window has focus: the recognized text first, then
                // the translation, with no separator between them.
                System.Windows.Forms.SendKeys.SendWait(EscapeSendKeys(result));
                System.Windows.Forms.SendKeys.SendWait(EscapeSendKeys(datastr));
            }
            catch (Exception ex)
            {
                // Errors from the request or from typing are written to the log file, so the
                // socket handler keeps running.
                OperateSaveFile.saveLog(ex.Message);
            }
        }

        /// <summary>
        /// 转义SendKeys的特殊字符，使文本按原样输入
        /// </summary>
        private static string EscapeSendKeys(string text)
        {
            // Null or empty text is returned unchanged.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            StringBuilder sb = new StringBuilder();
            foreach (char ch in text)
            {
                // Each SendKeys metacharacter is wrapped in braces so it types literally; for
                // example "1+(2)" becomes "1{+}{(}2{)}" and "{" becomes "{{}".
                if ("+^%~(){}[]".IndexOf(ch) >= 0)
                {
                    sb.Append('{').Append(ch).Append('}');
                }
                else
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        private void Websocket_Closed(object sender, System.EventArgs e)
        {
            try
            {
                Console.WriteLine("Websocket_Closed" + e.ToString());
                // Elapsed time counts from Websocket_Opened_Time, which is the window creation
                // time if the socket never opened.
                RechargeCardTool.FillRechargeCardTime(System.DateTime.Now.Subtract(Websocket_Opened_Time));
            }
            catch
            {
            }
        }

        private void Websocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
        {
            Console.WriteLine("Websocket_Error" + e.Exception.Message);
        }

        private void Websocket_Opened(object sender, System.EventArgs e)
        {
            try
            {
                Websocket_Opened_Time = System.DateTime.Now;
                Console.WriteLine("Websocket_Opened");
                // SendAudioData loops with 40 ms sleeps for the life of the connection, so it gets
                // a thread of its own.
                Thread myThread = new Thread(new ThreadStart(SendAudioData)); //创建一个线程  
                myThread.Start(); //开始线程
            }
            catch
            {
            }
        }

        private void SendAudioData()
        {
            try
            {
                while (true)
                {
                    Thread.Sleep(40);
                    byte[] bytes = new byte[ConfigMy.CHUNCKED_SIZE];
                    ws.Read(bytes, 0, ConfigMy.CHUNCKED_SIZE);
                    // Checking the state after each read lets the loop end soon after Stop or a
                    // server close.
                    if (websocket.State != WebSocketState.Open)
                    {
                        break;
                    }
                    websocket.Send(bytes, 0, bytes.Length);
                }
                // After the loop ends, a text frame with the end marker follows the audio.
                websocket.Send("{\"end\": true}");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private void CaptureOnDataAvailable(object sender, WaveInEventArgs waveInEventArgs)
        {
            try
            {
                // Only BytesRecorded bytes of the callback's Buffer are copied into ws.
                ws.Write(waveInEventArgs.Buffer, 0, waveInEventArgs.BytesRecorded);
                UpdatePeakMeter();
            }
            catch (Exception)
            {
            }
        }

        private void UpdatePeakMeter()
        {
            try
            {
                //获取音频文件里最大的声音值 最大值是1  最小值是0
                float peak = selectedDevice.AudioMeterInformation.MasterPeakValue;
                //控制控件的进度
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    PeakProgressBar.Value = peak;
                }), System.Windows.Threading.DispatcherPriority.SystemIdle, null);
                // Peaks above 0.01 count as sound and reset dateBegin; quieter callbacks more than
                // 10 s after the last reset queue a close.
                if (peak > 0.01)
                {
                    dateBegin = System.DateTime.Now;
                }
                else
                {
                    TimeSpan ts = (System.DateTime.Now).Subtract(dateBegin);
                    if (ts.CompareTo(TimeSpan.FromSeconds(10)) > 0)
                    {
                        //判断为10s没有声音就关闭
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The close goes through the dispatcher at idle priority, after other
                            // queued UI work.
                            this.Close();
                        }), System.Windows.Threading.DispatcherPriority.SystemIdle, null);
                    }
                }

            }
            catch
            {

            }
        }

        void OnRecordingStopped(object sender, StoppedEventArgs e)
        {
            try
            {
                // The WaveIn is disposed only after recording has stopped, and the null makes Stop
                // skip it afterwards.
                waveSource.Dispose();
                waveSource = null;
            }
            catch
            {

            }
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Closing by button or by timeout runs Stop, which ends capture and the socket.
            Stop();
        }
    }
}

/*
 * Runs the bundled ffmpeg.exe as a hidden child process for each step, waits for it to exit, and
 * mostly judges success by whether the expected output file exists. StitchVideo encodes numbered
 * JPEG frames into video_s.mp4 when audio will follow, or into video.mp4 otherwise. JoinAudio
 * prepares audio.<ext> with the video's length by copying, trimming, or looping and then trimming
 * the source. SyntheticAudioAndVideo muxes the first video*.mp4 and audio.* in the folder into
 * video.mp4 and deletes both inputs. GetAudioLength reads the duration ffmpeg reports, and
 * CutOutAudio performs every trim.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using ValnoLio.Frameworks.Logger;
namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    /// <summary>
    /// ffmpeg的操作类
    /// </summary>
    public class ffmpegOperation
    {
        /// <summary>
        /// Resolved from the application's startup folder once, when the class is first used.
        /// </summary>
        private static string toolPath = Application.StartupPath + @"\Tools\ffmpeg.exe";
        private static ILogger panoramaLogger = LoggerFileFactory.Create("PanoramaCreateLog");
        /// <summary>
        /// 全景视频合并
        /// </summary>
        /// <param name="imgPath">存储照片路径</param>
        /// <param name="resolution">分辨率</param>
        /// <param name="fps">帧率</param>
        /// <param name="codeType">码率类型</param>
        /// <param name="rate">码率</param>
        /// <param name="isAudio">是否有音频</param>
        /// <returns></returns>
        public static bool StitchVideo(string imgPath, int resolution, double fps, CodeType codeType, int rate, bool isAudio)
        {
            try
            {
                // video_s.mp4 is the intermediate file that SyntheticAudioAndVideo later merges
                // with audio into video.mp4. Without audio, the final name is written directly.
                string videoName = "video_s.mp4";
                if (!isAudio)
                {
                    videoName = "video.mp4";
                }
                //编码格式设置
                string arg = "-y -f image2 -r " + fps + " -i \"" + imgPath + "\\%04d.jpg\"";
                arg = arg + " -strict experimental";
                // Dynamic bounds the quantiser between 30 and 50, and Fixed sets a target bitrate
                // of rate kilobits. Any other value adds no rate option.
                switch (codeType)
                {
                    case CodeType.Dynamic:
                        arg = arg + " -qmin 30 -qmax 50";
                        break;

                    case CodeType.Fixed:
                        arg = arg + " -vb " + rate + "K";
                        break;

                    default:
                        break;
                }
                // The size string is resolution followed by half of it, so 4096 gives 4096*2048;
                // integer division drops any half pixel.
                arg = arg + " -s " + resolution + "*" + resolution / 2 + " -pix_fmt yuv420p -vcodec libx264 \"" + imgPath + "\\" + videoName + "\"";

                Process p = new Process
                {
                    StartInfo =
                    {
                        FileName = toolPath,
                        Arguments = arg,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        WindowStyle=ProcessWindowStyle.Maximized
                    }
                };
                panoramaLogger.Debug("开始拼合视频！");
                p.Start();
                p.WaitForExit();
                p.Dispose();
                panoramaLogger.Debug("视频拼合结束！");
                // Success means the output file exists; ffmpeg's exit code is not consulted.
                if (File.Exists(imgPath + "\\" + videoName))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                panoramaLogger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 音视频合成
        /// </summary>
        /// <param name="outPath">目标存储路径</param>
        /// <returns>返回成功与否</returns>
        public static bool SyntheticAudioAndVideo(string outPath)
        {
            // Takes the first match of each pattern in the folder's top level. video*.mp4 also
            // matches video.mp4 itself.
            string[] videoInfo = Directory.GetFiles(outPath, "video*.mp4", SearchOption.TopDirectoryOnly);
            string[] audioInfo = Directory.GetFiles(outPath, "audio.*", SearchOption.TopDirectoryOnly);
            string videoName = outPath + "\\video.mp4";
            if (videoInfo.Length > 0 && audioInfo.Length > 0)
            {
                string video = videoInfo[0];
                string audio = audioInfo[0];
                //视频和音频合成参数配置
                string arg = string.Format("-i \"{0}\" -i \"{1}\" -ab 1500k -vcodec copy \"{2}\"", video, audio, videoName);
                Process p = new Process
                {
                    StartInfo =
                    {
                        FileName = toolPath,
                        Arguments = arg,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Maximized
                    }
                };
                p.Start();
                p.WaitForExit();
                p.Dispose();
                // Both inputs are deleted only once video.mp4 exists. With no video or no audio
                // file present, nothing runs and false is returned.
                if (File.Exists(videoName))
                {
                    File.Delete(video);
                    File.Delete(audio);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 音频加入
        /// </summary>
        /// <param name="audioPath">原始音频文件路径</param>
        /// <param name="videoLength">视频长度</param>
        /// <param name="outPath">目标存储路径</param>
        public static void JoinAudio(string audioPath, int videoLength, string outPath)
        {
            //获取音频格式后缀
            string suffix = GetAudioSuffix(audioPath);
            //视频和音频合成后的视频名
            string audioName = outPath + "\\audio_s." + suffix;
            //重命名传入的音频
            string newNameAudio = outPath + "\\audio." + suffix;
            //获取音频时长
            int audioLength = GetAudioLength(audioPath);
            // Both lengths are whole seconds. audio.<ext> is the file that SyntheticAudioAndVideo
            // later picks up with its audio.* pattern.
            if (audioLength == videoLength)
            {
                //如果音频和视频长度一致，直接复制出音频
                File.Copy(audioPath, newNameAudio, true);
            }
            else if (audioLength > videoLength || audioLength == 0)
            {
                //如果音频长度大于视频长度，裁剪掉多余音频
                CutOutAudio(audioPath, videoLength, newNameAudio);
            }
            else
            {
                // copyNum is the ceiling of videoLength / audioLength. For example, 100 s of video
                // and 30 s of audio give 4 copies, 120 s in all, which are trimmed back to 100. An
                // audioLength of 0 never reaches here; it goes to the trimming branch above.
                int copyNum = 0;
                //计算出视频需要的音频数量
                if (videoLength % audioLength == 0)
                {
                    //如果能整除，按整除结果进行操作
                    copyNum = videoLength / audioLength;
                }
                else
                {
                    //如果不能整除，按整除结果+1进行操作
                    copyNum = videoLength / audioLength + 1;
                }
                //将音频进行重命名进行特殊处理，保证音频能够有序拼接
                for (int i = 0; i < copyNum; i++)
                {
                    // Copies are named audio_1, audio_2 and so on, then found again with a
                    // wildcard, so their concat order follows the order GetFiles returns.
                    string new_audioPath = string.Format("{0}\\{1}", outPath, "audio_" + (i + 1) + "." + suffix);
                    File.Copy(audioPath, new_audioPath, true);
                }
                //获取重命名后的所有音频数组
                string[] newNameAudios = Directory.GetFiles(outPath, "audio_*." + suffix, SearchOption.TopDirectoryOnly);
                if (newNameAudios.Length > 0)
                {
                    //创建代表所有音频名称的文本，用于合成
                    string txtAudio = "";
                    // Backslashes are doubled because ffmpeg's concat list treats a backslash as
                    // an escape character.
                    foreach (string audio in newNameAudios)
                    {
                        //将文本中的\\替换为\\\\
                        txtAudio += @"file " + audio.Replace("\\", "\\\\");
                        //换行
                        txtAudio += "\r\n";
                    }
                    File.WriteAllText(outPath + "\\audiolist.txt", txtAudio);
                    //获取合成音频参数 (-safe 0: the list names absolute paths, which ffmpeg's concat refuses by default)
                    string teletextArg = string.Format("-f concat -safe 0 -i \"{0}\\audiolist.txt\" -c copy \"{1}\"", outPath, audioName);
                    //创建音频合成进程
                    Process audioSyntheticProcess = new Process
                    {
                        StartInfo =
                        {
                             FileName = toolPath,
                             Arguments = teletextArg,
                             UseShellExecute = false,
                             CreateNoWindow = true,
                             WindowStyle=ProcessWindowStyle.Maximized
                        }
                    };
                    //开启进程
                    audioSyntheticProcess.Start();
                    // The list file is removed right after the concat. The loop copies are removed
                    // only when the joined audio_s file exists.
                    audioSyntheticProcess.WaitForExit();
                    audioSyntheticProcess.Dispose();
                    //删除用于合成音频的文本
                    File.Delete(outPath + "\\audiolist.txt");
                    if (File.Exists(audioName))
                    {
                        //合成成功后删除临时音频文件
                        foreach (string audio in newNameAudios)
                        {
                            File.Delete(audio);
                        }
                    }
                }
                // The joined audio_s file is trimmed to videoLength as audio.<ext>. CutOutAudio
                // always returns true, so deleting audio_s depends only on the existence check.
                if (CutOutAudio(audioName, videoLength, newNameAudio))
                {
                    if (File.Exists(newNameAudio))
                    {
                        File.Delete(audioName);
                    }
                }
            }
        }
        /// <summary>
        /// 截取音频
        /// </summary>
        /// <param name="audioPath">原始音频文件路径</param>
        /// <param name="videoLength">视频长度</param>
        /// <param name="audioName">重命名音频文件路径</param>
        private static bool CutOutAudio(string audioPath, int videoLength, string audioName)
        {
            // The length goes through TimeSpan and is written as unpadded hours, minutes and
            // seconds, so 125 gives 0:2:5.
            TimeSpan ts = new TimeSpan(0, 0, videoLength);
            string vts = ts.Hours +":" + ts.Minutes + ":" + ts.Seconds;
            //截取音频文件的参数
            string arg = string.Format("-i \"{0}\" -ss 00:00:00 -t {1} -vn -acodec copy \"{2}\"", audioPath,vts, audioName);
            //截取音频文件的进程
            Process audioCutOutProcess = new Process
            {
                StartInfo =
                {
                    FileName = toolPath,
                    Arguments = arg,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle=ProcessWindowStyle.Maximized
                }
            };
            // Cuts from zero and copies the audio stream without re-encoding. The result is not
            // checked here, and the method returns true regardless.
            audioCutOutProcess.Start();
            audioCutOutProcess.WaitForExit();
            audioCutOutProcess.Dispose();
            return true;
        }
        /// <summary>
        /// 获取音频时间长度
        /// </summary>
        /// <param name="audioPath">音频文件路径</param>
        /// <returns></returns>
        public static int GetAudioLength(string audioPath)
        {
            int audioLength = 0;
            using (Process p = new Process())
            {
                p.StartInfo.UseShellExecute = false;      //不使用操作系统的命令行功能
                p.StartInfo.CreateNoWindow = true;         //不创建新窗口
                p.StartInfo.RedirectStandardError = true;  //获取错误通道的输出
                p.StartInfo.FileName = toolPath;
                // With an input but no output, ffmpeg prints the stream details, including the
                // duration, to standard error.
                p.StartInfo.Arguments = "-i \"" + audioPath + "\"";
                p.Start();
                string log;
                StreamReader reader = p.StandardError;  //获取错误输出的内容
                // Standard error is read to the end before WaitForExit, so a full pipe buffer
                // cannot block the child.
                log = reader.ReadToEnd();
                p.WaitForExit();
                if (log.Contains("Duration:"))
                {
                    // Takes the 11 characters after "Duration: ", such as 00:01:30.50, and
                    // converts them to seconds through a date difference. Convert.ToInt32 rounds
                    // half to even, so 90.5 gives 90. A log without a duration leaves the result
                    // at 0.
                    string durationText = log.Substring(log.IndexOf("Duration: ") + "Duration: ".Length, "00:00:00.00".Length);
                    //转换视频时长
                    audioLength = Convert.ToInt32((Convert.ToDateTime("1900-01-01 " + durationText) - Convert.ToDateTime("1900-01-01 00:00:00")).TotalSeconds);
                }
            }
            return audioLength;
        }
        /// <summary>
        /// 获取音频格式后缀
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns></returns>
        private static string GetAudioSuffix(string fileName)
        {
            // Returns the text after the last dot, so song.mp3 gives mp3; a name with no dot is
            // returned whole.
            string suffix = fileName.Substring(fileName.LastIndexOf('.') + 1);
            return suffix;
        }
    }
}

/*
 * Moves the contents of one directory tree onto another, merging into existing folders and
 * replacing same-named files. Subdirectories are handled first by recursion, then the directory's
 * own files. Failures on any one file are written to \callstack.txt and shown in a message box,
 * and the loop continues with the next file.
 */
using System;
using System.IO;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

namespace Utils {
    public class FileUtils {
                
        public static void moveAllFiles (string from, string to) {

            foreach (string folder in Directory.GetDirectories(from))
            {
                moveAllFiles(folder, Path.Combine(to, folder.Replace(from, "").Substring(1)));
            }

            foreach (string fileName in FileUtils.getFileList(from)) {
                // Files named torteto.exe, in any letter case, are never moved and stay in the
                // source folder.
                if (!fileName.ToLower().Equals("torteto.exe")) {
                    try {
                        // The existing target is deleted first because File.Move throws when the
                        // destination already exists.
                        if (File.Exists(Path.Combine(to, fileName))) {
                            try
                            {
                                File.Delete(Path.Combine(to, fileName));
                            }
                            catch (Exception delete)
                            {
                                // Waits one second and tries the delete once more before reporting
                                // it.
                                System.Threading.Thread.Sleep(1000);
                                try
                                {
                                    if(File.Exists(Path.Combine(to, fileName)))
                                    File.Delete(Path.Combine(to, fileName));
                                }
                                catch
                                {
                                    // Overwrites \callstack.txt with the first delete exception;
                                    // only the latest error is kept.
                                    TextWriter tw = new StreamWriter("\\callstack.txt");
                                    tw.Write(delete.ToString());
                                    tw.Close();
                                    MessageBox.Show(fileName + "\r\n" + delete, "Error Deleting", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                }
                            }
                            
                        }
                        try
                        {
                            // Creates the target folder on demand, which is what makes new
                            // subfolders appear during the recursion.
                            if(!Directory.Exists(to))
                                Directory.CreateDirectory(to);
                            File.Move(Path.Combine(from, fileName), Path.Combine(to, fileName));
                        }
                        catch (Exception move)
                        {
                            TextWriter tw = new StreamWriter("\\callstack.txt");
                            tw.Write(move.ToString());
                            tw.Close();
                            MessageBox.Show(string.Format("{0}\r\n{1}", fileName, move), "Error Moving", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }
                    }
                    catch (Exception general)
                    {
                        TextWriter tw = new StreamWriter("\\callstack.txt");
                        tw.Write(general.ToString());
                        tw.Close();
                        MessageBox.Show(general.ToString(), "Error General", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns bare file names rather than full paths, so each name can be combined with both
        /// the source and the target directory.
        /// </summary>
        private static ArrayList getFileList (string directory) {
            ArrayList files = new ArrayList();

            DirectoryInfo directoryInfos = new DirectoryInfo(directory);

            foreach (FileInfo fileName in directoryInfos.GetFiles()) {
                files.Add(fileName.Name);
            }

            return files;            
        }
    }
}

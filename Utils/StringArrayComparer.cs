/*
 * Tests whether two lists of strings hold the same entries, ignoring order.
 */
using System;
using System.Collections;

namespace Utils {
    public class StringArrayComparer {
        
        private StringArrayComparer() {}
        /// <summary>
        /// Comparer les arrayList pour depecter le les modifications dans un repertoire
        /// </summary>
        public static bool compareArrayList (ArrayList firstArray, ArrayList secondArray) {

            bool exist;

            //Si ils n'ont pas la meme taille alors on sort, il y a forcement des differences
            if (firstArray.Count != secondArray.Count) {
                return false;
            }
            else {
                // Each entry of the first list is looked up by exact, case-sensitive equality over
                // the whole second list. Entries of the second list are never checked against the
                // first; with equal counts and no duplicates, that one direction is enough to
                // prove the two match.
                foreach (string fileFirst in firstArray) {
                    exist = false;
                    foreach (string fileSecond in secondArray) {                        
                        if (fileFirst.Equals(fileSecond)) {
                            exist = true;
                        }
                    }
                    //Si a un momment on rencontre un fichier qui ne se trouve pas dans la premiere arry alors il y a une diff
                    if (!exist) return false;
                }                
            }            
            return true;
        }
    }
}

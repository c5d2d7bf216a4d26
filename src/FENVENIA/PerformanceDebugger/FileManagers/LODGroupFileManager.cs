/*
 * Saves the LOD transition heights of LODGroups to a binary file and reads them back. Each record
 * is the group name, the LOD count, then one float per level; Read walks records until the end of
 * the file.
 */
using FENVENIA.FileManager;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace FENVENIA.PerformanceDebugger.FileManagers
{
    public class LODGroupFileManager
    {
        public class LODGroupInfo
        {
            public string name;
            public List<LOD> lodsLevels = new List<LOD>();
        }

        /// <summary>
        /// Writes to the path FileUtils.Path builds from the name with the pdlg extension,
        /// replacing any existing file.
        /// </summary>
        public static void Write(string fileName, LODGroup[] groups)
        {
            FileWriterUtils.CreateFile(fileName, "pdlg");

            foreach (LODGroup group in groups)
            {
                FileWriterUtils.Write(group.name);

                LOD[] lods = group.GetLODs();
                FileWriterUtils.Write(lods.Length);

                for (int i = 0; i < lods.Length; i++)
                {
                    FileWriterUtils.Write(lods[i].screenRelativeTransitionHeight);
                }
            }

            FileWriterUtils.CloseFile();
        }

        /// <summary>
        /// Takes a full path rather than a bare name, and returns null if the file cannot be
        /// opened.
        /// </summary>
        public static List<LODGroupInfo> Read(string completeFileName)
        {
            if (!FileReaderUtils.OpenFile(completeFileName)) return null;

            List<LODGroupInfo> groupsLod = new List<LODGroupInfo>();

            while (!FileReaderUtils.EndOfFile())
            {
                LODGroupInfo lodInfo = new LODGroupInfo();

                lodInfo.name = FileReaderUtils.ReadString();

                int lodsCount = FileReaderUtils.ReadInt();

                for (int i = 0; i < lodsCount; i++)
                {
                    // Only the transition height survives; renderers are left null.
                    lodInfo.lodsLevels.Add(new LOD(FileReaderUtils.ReadFloat(), null));
                }

                // A record whose name was already read is dropped, but only after its floats are
                // consumed so the next record starts at the right place; the first occurrence
                // wins.
                if (groupsLod.Any(t => t.name == lodInfo.name))
                {
                    continue;
                }
                else groupsLod.Add(lodInfo);
            }

            FileReaderUtils.CloseFile();

            return groupsLod;
        }
    }
}

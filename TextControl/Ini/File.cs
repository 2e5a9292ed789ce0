/*
 * Parses an INI-style text file into an ordered list of Section objects that hold name/value
 * pairs, with # starting a trailing or whole-line comment. Read and ReadTolerant both clear the
 * previous result and call ReadInternal. ReadInternal tests each non-blank line first as a
 * comment, then as a section header, then as a value line. Read throws ArgumentException at the
 * first line that fits none of these. ReadTolerant instead records a message in Errors and, if the
 * line begins with a bracketed name, still opens that section. FileName must be set before
 * reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TextControl.Ini
{
    public class File
    {
        private List<Section> sections = new List<Section>();
        private string fileName = "";
        private string commentCharacters = "#";
        private string regCommentStr = "";
        private Regex regValue = null;
        private Regex regSection = null;
        private Regex regSection2 = null;
        private Regex regComment = null;
        private bool exact = true;
        private List<string> errors = new List<string>();

        public File()
        {
            // This optional comment suffix is shared by all patterns: any whitespace, a #, and the
            // rest of the line captured as the group comment.
            regCommentStr = @"(\s*[" + commentCharacters + "](?<comment>.*))?";
            // The name is any run without =, and the value is any run without = or #. So "size =
            // 10 # px" yields size and 10 after trimming, while "a=b=c" and "key=" match nothing.
            regValue = new Regex(@"^[ \t]*(?<name>([^=])+)=(?<value>([^=" + commentCharacters + "])+)" + regCommentStr + "$");
            regSection = new Regex(@"^[ \t]*(\[(?<name>([^\]])+)\]){1}" + regCommentStr + "$");
            // This looser header pattern is used only in tolerant mode; any text may follow the
            // closing bracket, as in "[Main] extra".
            regSection2 = new Regex(@"^[ \t]*(\[(?<name>([^\]])+)\]){1}\s*(?<comment>.*)$");
            // Matches lines that hold only whitespace and an optional comment.
            regComment = new Regex(@"^[ \t]*" + regCommentStr + "$");
        }

        /// <summary>
        /// Only stores the name here; Sections stays empty until Read or ReadTolerant is called,
        /// and a file that cannot be opened throws at this point.
        /// </summary>
        public File(string filename)
            : this()
        {
            FileName = filename;
            using (StreamReader streamReader = new StreamReader(FileName, Encoding.Default))
            {
                while (!streamReader.EndOfStream)
                {
                    string line = streamReader.ReadLine().TrimEnd();
                }
            }
        }

        public String FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public List<Section> Sections
        {
            get { return sections; }
            private set { sections = value; }
        }

        public List<string> Errors
        {
            get { return errors; }
        }

        public string GetDirectory()
        {
            return Path.GetDirectoryName(FileName);
        }

        public Section GetSection(String name)
        {
            Section ret = null;

            foreach (Section section in sections)
            {
                // The comparison is exact and case-sensitive, and when names repeat the first
                // section with the name wins.
                if (section.name.Equals(name))
                {
                    ret = section;
                    break;
                }
            }

            return ret;
        }

        public void Read()
        {
            exact = true;
            sections.Clear();
            errors.Clear();
            ReadInternal();
        }

        public void ReadTolerant()
        {
            exact = false;
            sections.Clear();
            errors.Clear();
            ReadInternal();
        }

        private void ReadInternal()
        {
            if (!System.IO.File.Exists(fileName))
            {
                throw new IOException("File " + fileName + "  not found");
            }

            using (StreamReader streamReader = new StreamReader(FileName, Encoding.Default))
            {
                // The sections are built in a local list and assigned at the end, so Sections
                // never shows a half-read file. Because Read clears the field first, a strict
                // failure leaves it empty.
                List<Section> sections = new List<Section>();
                Section defaultSection = null;
                int lineCounter = 0;

                while (!streamReader.EndOfStream)
                {
                    string line = streamReader.ReadLine().TrimEnd();
                    lineCounter++;

                    if (!String.IsNullOrEmpty(line))
                    {
                        // Comment lines are tested first, so a commented line is never read as a
                        // value.
                        Match m = regComment.Match(line);

                        if (!m.Success)
                        {
                            Match sectionMatch = regSection.Match(line);

                            if (sectionMatch.Success)
                            {
                                Section section = new Section();
                                section.name = sectionMatch.Groups["name"].Value.Trim();
                                sections.Add(section);
                                defaultSection = section;
                            }
                            else
                            {
                                Match valueMatch = regValue.Match(line);

                                if (valueMatch.Success)
                                {
                                    Value value = new Value();
                                    value.name = valueMatch.Groups["name"].Value.Trim();
                                    value.value = valueMatch.Groups["value"].Value.Trim();

                                    // Values that come before any header go into a section whose
                                    // name stays null, created at the first such value.
                                    if (defaultSection == null)
                                    {
                                        defaultSection = new Section();
                                        sections.Add(defaultSection);
                                    }
                                    defaultSection.values.Add(value);
                                }
                                else
                                {
                                    // lineCounter also counts blank lines and starts at 1, so the
                                    // number in the message matches the line in the file.
                                    string msg = string.Format("Fehler in '{0}' Zeile {1}: {2}",
                                        Path.GetFileName(fileName), lineCounter, line);
                                    if (exact)
                                    {
                                        throw new ArgumentException(msg);
                                    }
                                    else
                                    {
                                        errors.Add(msg);

                                        Match sectionMatch2 = regSection2.Match(line);
                                        if (sectionMatch2.Success)
                                        {
                                            Section section = new Section();
                                            section.name = sectionMatch2.Groups["name"].Value.Trim();
                                            sections.Add(section);
                                            defaultSection = section;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                this.sections = sections;
                streamReader.Close();
            }
        }
    }
}

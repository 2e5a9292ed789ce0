namespace TextControl.Common
{
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// A named supplement block with text before, inside and after its main text, plus a lock bit
    /// mask. Owner names use the prefix TA, bidder names TB.
    /// </summary>
    public class Supplement
    {
        public const string PREFIX_OWNER = "TA";
        public const string PREFIX_BIDDER = "TB";

        /// <summary>
        /// is this supplement locked for editing before the main supplements text?
        /// </summary>
        public const int LOCK_BEFORE = 1;
        /// <summary>
        /// is this supplement locked for editing inside main supplements text?
        /// </summary>
        public const int LOCK_MAIN = 2;
        /// <summary>
        /// is this supplement locked for editing after the main supplements text?
        /// </summary>
        public const int LOCK_AFTER = 4;

        public string Name { get; set; }
        public string TextBefore { get; set; }
        public string Text { get; set; }
        public string TextAfter { get; set; }
        /// <summary>
        /// Lock combines the LOCK_ flags bitwise. For example, 5 locks the text before and after
        /// but leaves the main text editable, and 0 locks nothing.
        /// </summary>
        public int Lock { get; set; }

        /// <summary>
        /// check, if this supplement is locked for editing before the main supplements text?
        /// </summary>
        /// <returns>true, if this supplement is locked for editing before the main supplements text</returns>
        public bool LockedBefore()
        {
            return ((Lock & LOCK_BEFORE) != 0);
        }

        /// <summary>
        /// check, if this supplement is locked for editing inside main supplements text?
        /// </summary>
        /// <returns>true, if this supplement is locked for editing inside main supplements text</returns>
        public bool LockedMain()
        {
            return ((Lock & LOCK_MAIN) != 0);
        }

        /// <summary>
        /// check, if this supplement is locked for editing after the main supplements text?
        /// </summary>
        /// <returns>true, if this supplement is locked for editing after the main supplements text</returns>
        public bool LockedAfter()
        {
            return ((Lock & LOCK_AFTER) != 0);
        }

        /// <summary>
        /// check, if this lockMasks is locked for editing before the main supplements text?
        /// </summary>
        /// <param name="lockMasks">lock masks</param>
        /// <returns>true, if this lockMasks is locked for editing before the main supplements text</returns>
        public static bool LockedBefore(int lockMasks)
        {
            return ((lockMasks & LOCK_BEFORE) != 0);
        }

        /// <summary>
        /// check, if this lockMasks is locked for editing inside main supplements text?
        /// </summary>
        /// <param name="lockMasks">lock masks</param>
        /// <returns>true, if this lockMasks is locked for editing inside main supplements text</returns>
        public static bool LockedMain(int lockMasks)
        {
            return ((lockMasks & LOCK_MAIN) != 0);
        }

        /// <summary>
        /// check, if this lockMasks is locked for editing after the main supplements text?
        /// </summary>
        /// <param name="lockMasks">lock masks</param>
        /// <returns>true, if this lockMasks is locked for editing after the main supplements text</returns>
        public static bool LockedAfter(int lockMasks)
        {
            return ((lockMasks & LOCK_AFTER) != 0);
        }

        /// <summary>
        /// get the next supplement name
        /// </summary>
        /// <returns>the next supplement name</returns>
        public static string GetNextOwnerName(List<Supplement> supplements)
        {
            // Starts at zero, so an empty list, or one without numbered owner names, yields TA1.
            int number = 0;
            // Every supplement's Name must be non-null, or StartsWith throws.
            foreach (Supplement supplement in supplements)
            {
                if (supplement.Name.StartsWith(PREFIX_OWNER))
                {
                    String myNumber = supplement.Name.Substring(PREFIX_OWNER.Length);
                    int numberValue;
                    // Names whose suffix is not an integer, such as TAx, are skipped. TryParse
                    // also accepts a sign and surrounding spaces, and a negative value never beats
                    // zero. Example: TA1, TA3, TAx and TB7 give TA4.
                    if (Int32.TryParse(myNumber, out numberValue))
                    {
                        number = Math.Max(number, numberValue);
                    }
                }
            }
            number++;
            return PREFIX_OWNER + number.ToString();
        }

        /// <summary>
        /// get the next supplement bidder name
        /// </summary>
        /// <returns>the next supplement bidder name</returns>
        public static string GetNextBidderName(List<Supplement> supplements)
        {
            // Same numbering as GetNextOwnerName, counted over TB names only; owner numbers do not
            // affect it.
            int number = 0;
            foreach (Supplement supplement in supplements)
            {
                if (supplement.Name.StartsWith(PREFIX_BIDDER))
                {
                    String myNumber = supplement.Name.Substring(PREFIX_BIDDER.Length);
                    int numberValue;
                    if (Int32.TryParse(myNumber, out numberValue))
                    {
                        number = Math.Max(number, numberValue);
                    }
                }
            }
            number++;
            return PREFIX_BIDDER + number.ToString();
        }

        /// <summary>
        /// get a supplement by its name
        /// </summary>
        /// <param name="supplements"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Supplement Get(List<Supplement> supplements, string name)
        {
            Supplement currentSupplement = null;
            // The comparison is ordinal and case-sensitive, and the first match wins. The method
            // returns null when nothing matches, and name itself must be non-null.
            foreach (Supplement supplement in supplements)
            {
                if (name.Equals(supplement.Name))
                {
                    currentSupplement = supplement;
                    break;
                }
            }

            return currentSupplement;
        }
    }
}

/*
 * Result objects for ad load and play requests. Each holds either a fixed enum code, or Other plus
 * a free-form message when built from a string.
 */
using UnityEngine;

namespace DORLABEX.Advertisement
{
    public class LoadAdResult
    {
        public enum Result
        {
            Success = 0,
            SdkUninitialized = 1,
            SdkInitializing = 2,
            InvalidArgs = 3,

            RedundantLoad = 4,
            LoadingUnfinished = 5,
            DontLoadOnPlaying = 6,
            
            Other = 10010
        }

        public readonly Result  result;
        /// <summary>
        /// Set only by the string constructor; it stays null for enum results.
        /// </summary>
        public          string  other = null;
        
        public static LoadAdResult Create(Result res)
        {
            return new LoadAdResult(res);
        }
           
        public LoadAdResult(Result res)
        {
            result = res;
        }

        /// <summary>
        /// Any message string gives Result.Other with the text kept in other, so a message cannot
        /// be paired with a specific enum code.
        /// </summary>
        public LoadAdResult(string res)
        {
            result = Result.Other;
            other = res;
        }
    }

    public class PlayAdResult
    {
        public enum Result
        {
            Success = 0,
            AdNotLoaded = 1,
            AdExpired = 2,
            AdInvalid = 3,
            Unkown = 4,
            InvalidArgs = 5,
            Disabled = 6,
            SdkUninitialized = 7,
            
            Other = 10011
        }
        
        public static PlayAdResult Create(Result res)
        {
            return new PlayAdResult(res);
        }
        
        public readonly Result result;
        public string other = null;

        public PlayAdResult(Result res)
        {
            result = res;
            other = null;
        }

        /// <summary>
        /// Same rule as LoadAdResult: a string always means Result.Other.
        /// </summary>
        public PlayAdResult(string other)
        {
            result = Result.Other;
            this.other = other;
        }
    }
}

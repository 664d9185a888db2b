// Stand-in for Unity Ads' ShowOptions (UnityEngine.Advertisements): the callback told how an ad ended.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}

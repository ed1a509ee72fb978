/*
 * Holds one user's settings as plain get/set properties over private fields, with no validation or
 * locking, so any caller can overwrite any value at any time. Text values start as empty strings,
 * the four Auth flags and Stock start false, External starts true, and the numeric limits start at
 * 10 or 20 except counts, which starts at 0. OrderSettingData starts as an empty dictionary of
 * CustomerRow keyed by string.
 */
using System;
using System.Collections.Generic;


namespace RENVORIO
{
    class UserInfo
    {
        /// <summary>
        /// The setter replaces the whole dictionary reference rather than merging into it, so
        /// entries added through the old reference are no longer seen here, and assigning null
        /// makes later reads return null.
        /// </summary>
        internal Dictionary<string, CustomerRow> OrderSettingData
        {
            get { return _OrderSettingData; }
            set { _OrderSettingData = value; }
        }

        /// <summary>
        /// Like the other string properties, this starts as an empty string rather than null, so
        /// callers can concatenate or compare it before it is ever set.
        /// </summary>
        internal string AS400
        {
            get { return _AS400; }
            set { _AS400 = value; }
        }

        internal string APIODRSRC
        {
            get { return _APIODRSRC; }
            set { _APIODRSRC = value; }
        }

        internal string UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }

        internal string VIPUserId
        {
            get { return _VIPUserId; }
            set { _VIPUserId = value; }
        }

        internal string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        internal string checkmode
        {
            get { return _checkmode; }
            set { _checkmode = value; }
        }


        internal string signid
        {
            get { return _signid; }
            set { _signid = value; }
        }

        internal string APIstatus
        {
            get { return _APIstatus; }
            set { _APIstatus = value; }
        }



        /// <summary>
        /// Starts at 0, unlike the other int properties below, which start at 10 or 20.
        /// </summary>
        internal int counts
        {
            get { return _counts; }
            set { _counts = value; }

        }



        /// <summary>
        /// The four Auth flags start false, so each reads false until it is set explicitly.
        /// </summary>
        internal Boolean AuthDQuote
        {
            get { return _authDQuote; }
            set { _authDQuote = value; }
        }

        internal Boolean AuthDTrade
        {
            get { return _authDTrade; }
            set { _authDTrade = value; }
        }

        internal Boolean AuthFQuote
        {
            get { return _authFQuote; }
            set { _authFQuote = value; }
        }

        internal Boolean AuthFTrade
        {
            get { return _authFTrade; }
            set { _authFTrade = value; }
        }

        /// <summary>
        /// This is the only flag that starts true, so a new instance reports External until it is
        /// set to false.
        /// </summary>
        internal Boolean External
        {
            get { return _isExternal; }
            set { _isExternal = value; }
        }

        internal Boolean Stock
        {
            get { return _isStock; }
            set { _isStock = value; }
        }

        /// <summary>
        /// dtradecounts, ftradecounts, dquotecounts and fquotecounts start at 10, and the account
        /// and combine values start at 20. The setters accept any int, including zero or negative
        /// values.
        /// </summary>
        internal int dtradecounts
        {
            get { return _dtradecounts; }
            set { _dtradecounts = value; }
        }

        internal int ftradecounts
        {
            get { return _ftradecounts; }
            set { _ftradecounts = value; }
        }

        internal int dquotecounts
        {
            get { return _dquotecounts; }
            set { _dquotecounts = value; }
        }

        internal int fquotecounts
        {
            get { return _fquotecounts; }
            set { _fquotecounts = value; }
        }

        internal int daccountcounts
        {
            get { return _daccountcounts; }
            set { _daccountcounts = value; }
        }

        internal int faccountcounts
        {
            get { return _faccountcounts; }
            set { _faccountcounts = value; }
        }

        internal int dcombinecounts
        {
            get { return _dcombinecounts; }
            set { _dcombinecounts = value; }
        }
        
        internal int fcombinecounts
        {
            get { return _fcombinecounts; }
            set { _fcombinecounts = value; }
        }

        /// <summary>
        /// The dictionary is created eagerly, so OrderSettingData is not null on a new instance.
        /// </summary>
        Dictionary<string, CustomerRow> _OrderSettingData = new Dictionary<string, CustomerRow>();
        String _AS400 = "";
        String _APIODRSRC = "";
        String _UserId = "";
        String _VIPUserId = "";
        String _OrderFlag = "";
        String _Company = "";
        String _checkmode = "";
        String _signid = "";
        String _APIstatus = "";


        
        Boolean _authDQuote = false;
        Boolean _authDTrade = false;
        Boolean _authFQuote = false;
        Boolean _authFTrade = false;
        Boolean _isExternal = true;
        Boolean _isStock = false;

        int _counts = 0;
        int _dtradecounts = 10;
        int _ftradecounts = 10;
        
        int _daccountcounts = 20;
        int _faccountcounts = 20;
        int _dquotecounts = 10;
        int _fquotecounts =10;
        
        int _dcombinecounts = 20;
        int _fcombinecounts = 20;

    }
}

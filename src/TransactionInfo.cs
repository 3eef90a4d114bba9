/*
 * Turns a server list of transaction dictionaries into TransactionInfo objects, newest first. Each
 * object takes Date, ItemName and Credits when they are present, and Print formats one as three
 * localized "label: value" lines.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

public static class TransactionInfoParser{
	
    public static List<TransactionInfo> Parse(object data)
    {
        // data must be a List<object> whose items are Dictionary<string, object>; other types
        // throw on the cast.
        List<object> serverData = (List<object>)data;
        List<TransactionInfo> info = new List<TransactionInfo>();

		for(int i = 0; i < serverData.Count; i++)
			info.Add(new TransactionInfo(serverData[i]));

        //server returns the transactions in oldest --> newest order.
        info.Reverse();

		return info;
	}
}

public class TransactionInfo {

    //parameter name: parameter value
    private Dictionary <string, object> mParsedData;
    public string Date { get; private set; }
    public string ItemName { get; private set; }
    public int Credits { get; private set; }

    /// <summary>
    /// Absent fields keep their defaults: null strings and 0 credits.
    /// </summary>
    public TransactionInfo(object data)
    {
        if (data == null)
        {
            Debug.LogWarning("TransactionInfo: object data is null");
            return;
        }
        mParsedData = (Dictionary<string, object>)data;

        if (mParsedData == null)
        {
            Debug.LogWarning("TransactionInfo: parsedData is null");
            return;
        }

		if(AssertParameter("Date")){
			Date = (string)mParsedData["Date"];
		}
		if(AssertParameter("ItemName")){
			ItemName = (string)mParsedData["ItemName"];
		}
		if(AssertParameter("Credits")){
			// Going through ToString accepts a boxed integer of any type or a numeric string; for
			// example, a boxed long 25 gives "25" and then 25.
			Credits = int.Parse(mParsedData["Credits"].ToString());
		}
	}

    public string Print()
    {
		StringBuilder builder = new StringBuilder();
        builder.AppendFormat(NeoLanguageManager.Get("POPUP_TRANSACTION_DATE"));
        builder.AppendFormat(": ");
		// Keeps the date part of an ISO-8601 timestamp; for example, "YYYY-MM-DDThh:mm:ss" becomes
		// "YYYY-MM-DD".
		builder.AppendFormat(Date.Split('T')[0]);
		builder.AppendLine();
        builder.AppendFormat(NeoLanguageManager.Get("POPUP_TRANSACTION_ITEM"));
        builder.AppendFormat(": ");
		builder.AppendFormat(ItemName);
		builder.AppendLine();
		builder.AppendFormat(NeoLanguageManager.Get("POPUP_TRANSACTION_AMOUNT"));
		builder.AppendFormat(": ");
		builder.AppendFormat(Credits.ToString());
		builder.AppendFormat(" ");
        builder.AppendFormat(NeoLanguageManager.Get("POPUP_TRANSACTION_TOKENS"));
		return builder.ToString();
	}

    private bool AssertParameter(string paramName)
    {
		// Checks presence only, so a key mapped to null still passes.
		if(mParsedData.ContainsKey(paramName))return true; 
		return false;
	}

}

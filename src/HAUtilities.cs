/*
 * A lazily created shared instance converts the current local time, or a given DateTime, into
 * whole seconds since the Unix epoch.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
public class HAUtilities
{
	private static HAUtilities _Instance;

    public static HAUtilities Instance
    {
        get	
        {
            if(_Instance == null)
            {
                _Instance = new HAUtilities();
                
            }
            return _Instance;
        } 
    }

	
	public int GetCurrentTimeStamp()
    {       
        int unixTimestamp = (int)(DateTime.Now.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        return unixTimestamp;
    }

	public int GetTimeStampFrom(DateTime dateTime)
    {
        // The subtraction ignores DateTime.Kind and the cast drops fractional seconds, so one and
        // a half days past the epoch gives 129600.
        int unixTimestamp = (int)(dateTime.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        return unixTimestamp;
    }
    
}

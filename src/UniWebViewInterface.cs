using UnityEngine;
using UnityEngine.Internal;
using System;
using System.Collections.Generic;

/// <summary>
/// The inset of the web view to the phone's screen.
/// 
/// Since it is a class and has custom <c>Equals</c> method, it can also be used for comparason.
/// </summary>
[System.Serializable]
public class UniWebViewEdgeInsets {

	/// <summary>
	/// The top inset.
	/// </summary>
	public int top;
	
	/// <summary>
	/// The left inset.
	/// </summary>
	public int left;
	
	/// <summary>
	/// The bottom inset.
	/// </summary>
	public int bottom;
	
	/// <summary>
	/// The right inset.
	/// </summary>
	public int right;
	
	/// <summary>
	/// Initializes an instance of the <see cref="T:UniWebViewEdgeInsets"/> class with four inset values.
	/// </summary>
	/// <param name="aTop">The top inset.</param>
	/// <param name="aLeft">The left inset.</param>
	/// <param name="aBottom">The bottom inset.</param>
	/// <param name="aRight">The right inset.</param>
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight){
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
	
	/// <summary>
	/// Gets the hash code.
	/// </summary>
	/// <returns>The hash code of the instance.</returns>
	public override int GetHashCode() {
		// Equal insets always produce the same sum, so this agrees with Equals; unequal insets can
		// still collide, as (1,0,0,0) and (0,1,0,0) both sum to 1.
		return (top    + 
                left   + 
                bottom + 
                right).GetHashCode();
	}
	
	/// <summary>
	/// Determines whether the supplied object is equal with the instance.
	/// </summary>
	/// <param name="obj">The other object.</param>
	/// <returns><c>true</c> if equal; otherwise <c>false</c>.</returns>
	public override bool Equals(object obj) {
		// Exact type match is required, so an instance of a derived type never equals a base
		// instance with the same values.
		if (obj == null || GetType () != obj.GetType ()) {
			return false;
		}
		UniWebViewEdgeInsets inset = (UniWebViewEdgeInsets) obj;
		return this.top == inset.top && this.left == inset.left 
			&& this.bottom == inset.bottom && this.right == inset.right;
	}
	
	/// <summary>
	/// Determines whether the first instance is equal with the second one.
	/// </summary>
	/// <param name="inset1">The instance in equation left-hand side.</param>
	/// <param name="inset2">The instance in equation right-hand side.</param>
	/// <returns><c>true</c> if equal; otherwise <c>false</c>.</returns>
	public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		return object.Equals (inset1, inset2);
	}
	
	/// <summary>
	/// Determines whether the first instance is not equal with the second one.
	/// </summary>
	/// <param name="inset1">The instance in equation left-hand side.</param>
	/// <param name="inset2">The instance in equation right-hand side.</param>
	/// <returns><c>true</c> if not equal; otherwise <c>false</c>.</returns>
	public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		return !object.Equals (inset1, inset2);
	} 
}

/// <summary>
/// Structure of an URL scheme, with parameters parsed from original URL.
/// </summary>
public struct UniWebViewMessage {

	/// <summary>
	/// Initializes a new instance of the <see cref="UniWebViewMessage"/> struct by passing the raw URI.
	/// </summary>
	/// <param name="rawMessage">Raw message.</param>
	public UniWebViewMessage(string rawMessage) : this() {
		this.rawMessage = rawMessage;

		// Everything after the first "://" is concatenated without the separator before the query
		// is parsed.
		string[] arr = rawMessage.Split(new string[] { "://" }, StringSplitOptions.None);
		if(arr.Length >= 2) {
			scheme = arr[0];
	
			string left = string.Empty;
			
			for (int index = 1; index < arr.Length; index++) {
				left += arr[index];
			}
			
			string[] body = left.Split(new char[] { '?' });
			path = body[0].TrimEnd(new char[] { '/' });
			
			// Later duplicate keys overwrite earlier ones.
			args = new Dictionary<string, string>();
			
			if (body.Length > 1) {
				foreach (string param in body[1].Split(new char[] { '&' })) {
					string[] argpair = param.Split(new char[] { '=' });
					if (argpair.Length == 2) {
						args[argpair[0]] = WWW.UnEscapeURL(argpair [1]);
					}
					else {
						// A value containing '=' is rejoined, so "k=a=b" stores "a=b"; a bare "k"
						// with no '=' stores an empty string.
						string bodyString = string.Empty;
						for (int i=1; i<argpair.Length; i++) {
							if (i == 1) {
								bodyString = argpair[1];
							}
							else {
								bodyString = bodyString + "=" + argpair [i];
							}
						}
						args[argpair[0]] = WWW.UnEscapeURL(bodyString);
					}
				}
			}
		}
		else {
			// On this path scheme, path and args keep their defaults of null.
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}

	/// <summary>
	/// Gets the raw message.
	/// </summary>
	/// <value>The raw message.</value>
	public string rawMessage { 
		get; 
		private set; 
	}

	/// <summary>
	/// Gets the scheme.
	/// </summary>
	/// <value>The scheme.</value>
	public string scheme { 
		get; 
		private set; 
	}

	/// <summary>
	/// Gets the path.
	/// </summary>
	/// <value>The path.</value>
	public string path { 
		get; 
		private set; 
	}

	/// <summary>
	/// Gets the arguments dictionary of current message.
	/// </summary>
	/// <value>The arguments dictionary.</value>
	public Dictionary<string, string> args { 
		get; 
		private set; 
	}
}

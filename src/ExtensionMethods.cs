/*
 * Small helpers: one adds a transformer to a list after giving it an owner, and the others convert
 * between int and bool using 0 and 1.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ExtensionMethods{

	public static BaseTransformer AddTransformer(this List<BaseTransformer> list, BaseTransformer bst, TransformerManager owner){
		// The owner is set before the add, and the same instance is returned so the caller can
		// keep using it.
		bst.SetOwner(owner);
		list.Add(bst);
		return bst;
	}

	public static bool ToBool(this int integer){
		// Only 0 maps to false, so any other value, negative ones included, gives true.
		if(integer == 0){
			return false;
		}else{
			return true;	
		}
	}

	public static int ToInt(this bool boolean){
		if(boolean){
			return 1;
		}else{
			return 0;
		}
	}
}

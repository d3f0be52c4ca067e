/*
 * Encodes text as a run of the words "Hammer" and "Space", one word per bit, and decodes such runs
 * back into text. Each character becomes 8 bits, so characters with codes above 255 are sent as
 * '?'.
 */
using UnityEngine;

public static class HammerSpaceEncryption {

	//turns every bit of the string into a word: 0 = Hammer, 1 = Space
	public static string CryptString(string str){
		string result = string.Empty;
		string bits = string.Empty;
		char[] characters = str.ToCharArray();
		for(int charIndex = 0; charIndex < characters.Length; charIndex++){
			int code = System.Convert.ToInt32(characters[charIndex]);
			// Replacing codes above 255 keeps every character at exactly 8 bits, which the
			// decoder's fixed 8-bit groups depend on.
			if(code > 255){
				code = System.Convert.ToInt32('?');
			}
			string binary = System.Convert.ToString(code, 2);
			// Padding makes every character 8 bits long. For example, 'A' is 65, which is 1000001,
			// padded to 01000001, then Hammer Space Hammer Hammer Hammer Hammer Hammer Space.
			binary = binary.PadLeft(8, '0');
			bits += binary;
		}
		for(int bitIndex = 0; bitIndex < bits.Length; bitIndex++){
			if(bits[bitIndex] == '0'){
				result += "Hammer";
			}else if(bits[bitIndex] == '1'){
				result += "Space";
			}
		}
		return result;
	}

	//reads the words back into bits and the bits back into characters
	public static string EncryptString(string str){
		string result = string.Empty;
		string bits = string.Empty;
		bool invalid = false;
		for(int index = 0; index < str.Length; index++){
			if(str[index] == 'H'){
				bits += "0";
				// Jumps over the rest of "Hammer". The loop's own increment supplies the sixth
				// character.
				index += 5;
			}else if(str[index] == 'S'){
				bits += "1";
				// Jumps over the rest of "Space", five characters in all with the loop increment.
				index += 4;
			}else{
				// Only the first letter of each word is checked, and any other letter at a word
				// start makes the whole result "ERROR".
				invalid = true;
				break;
			}
		}
		if(invalid){
			return "ERROR";
		}
		// Every 8 bits become one character, so the bit count must be a multiple of 8 for
		// Substring to succeed.
		for(int byteStart = 0; byteStart < bits.Length; byteStart += 8){
			int code = System.Convert.ToInt32(bits.Substring(byteStart, 8), 2);
			char character = (char)code;
			result += character.ToString();
		}
		return result;
	}
}

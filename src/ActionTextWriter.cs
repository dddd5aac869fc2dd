/*
 * Adapts a TextWriter so that every write is turned into a string and passed to the callback given
 * to the constructor, with no buffering. This covers single chars, char array slices and strings.
 */
using System;
using System.IO;
using System.Text;

#region Classe d'ajuda per les funcions de debug

// Aquesta classe redirecciona tot el que s'hi escriu cap a l'acció indicada.
internal class ActionTextWriter : TextWriter
{
    public ActionTextWriter(Action<string> lineWritter)
    {
        action = lineWritter;
    }
    
    public override void Write(char[] buffer, int index, int count)
    {
        Write(new string(buffer, index, count));
    }
    
    public override void Write(char value)
    {
        Write(value.ToString());
    }
    
    public override void Write(string value)
    {
        action(value);
    }
    
    Action<string> action;
    
    public override Encoding Encoding { get { return Encoding.Default; } }
}

#endregion Classe d'ajuda per les funcions de debug

using System;
using System.Collections.Generic;
using System.Text;
using JallaRel.Common;

namespace JallaRel.MySql
{
  ///<summary>
  ///The MySQL limit clause.
  ///</summary> 
  /// <code class="language-sql">
  /// SELECT ... 
  /// [LIMIT {[offset,] count | count OFFSET offset}]
  /// </code> 
  ///<remarks>
  ///The following forms of the limit clause are supported: 
  ///<code class="language-sql">
  /// LIMIT count [OFFSET offset]
  /// LIMIT [offset,] count 
  ///</code>
  ///<para></para>
  /// The offset and count values may be integers or parameter markers.
  ///</remarks>
  public sealed class MySqlSelectLimit : SelectStatementNode
  {
    /// <summary>
    /// Token ids compared with Token.Id in Parse: the comma, the OFFSET keyword, and the tokens
    /// that may end a single-value clause.
    /// </summary>
    private const int CommaTokenId = 1004;
    private const int OffsetTokenId = 225;
    private const int HavingTokenId = 3003;
    private const int OrderTokenId = 60;
    private const int SemiTokenId = 98;

    ///<summary>
    /// The offset given in SelectLimit.
    ///</summary>
    private LimitValue limitOffset;
    ///<summary>
    /// The count given in SelectLimit.
    ///</summary>
    private LimitValue limitCount;

    ///<summary> 
    /// Create default SelectLimit with no value assignment.
    ///</summary> 
    public MySqlSelectLimit()
    {
      limitOffset = new LimitValue();
      limitCount = new LimitValue();
    }
    ///<summary>
    /// Create SelectLimit with given 
    /// offset and count values.
    ///</summary>
    ///<param name="offset">
    /// The offset value.
    ///</param>
    ///<param name="count">
    /// The count value.
    ///</param>
    public MySqlSelectLimit(int offset, int count)
      : this()
    {
      this.limitOffset.SetValue(offset);
      this.limitCount.SetValue(count);
    }

    /// <summary>
    /// Create SelectLimit with given 
    /// offset and count values.
    /// </summary>
    /// <param name="offset">
    /// The offset value.
    /// </param>
    /// <param name="count">
    /// The count value.
    /// </param>
    public MySqlSelectLimit(string offset, string count)
      : this()
    {
      this.limitOffset.SetValue(offset);
      this.limitCount.SetValue(count);
    }
    /// <summary>
    /// Called by the parser to create a MySqlSelectLimit.
    /// </summary>
    /// <param name="position">The position in the sql statement where the node starts</param>
    /// <param name="length">The position in the sql statement where the node ends</param>
    /// <param name="offset">The offset value of the MySql Limit clause</param>
    /// <param name="count">The count value of the MySql Limit clause</param>
    private MySqlSelectLimit(int position, int length, LimitValue offset, LimitValue count)
    {
      // length is the inclusive end position of the clause, not a character count. UpdateStatement
      // removes b - vi + 1 characters.
      this.vi = position;
      base.b = length;
      this.limitOffset = offset;
      this.limitCount = count;

      this.limitOffset.g();
      this.limitCount.g();
      this.g();
    }

    /// <summary>
    /// Gets or sets the offset value of the limit clause.
    /// </summary>
    /// <value>
    /// The offset value of the limit clause.
    /// </value>
    public object Offset
    {
      get { return this.limitOffset.GetValue(); }
      set { this.limitOffset.SetValue(value); }
    }
    /// <summary>
    /// Get or set the count value of the limit clause.
    /// </summary>
    /// <value>
    /// The count property.
    /// </value>
    public object Count
    {
      get { return this.limitCount.GetValue(); }
      set { this.limitCount.SetValue(value); }
    }



    /// <summary>
    /// Inserts or replaces a limit value in the sql statement builder
    /// </summary>
    /// <param name="sb">The StringBuilder to update</param>
    /// <param name="offset">
    /// The lenght between the marker's positions in the String and the positions saved in the marker
    /// Used for binding/unbinding happens in the middle of the sql update phase
    /// </param>
    /// <param name="valueProperty"></param>
    /// <param name="insertPos"></param>
    private static void UpdateValue(System.Text.StringBuilder sb, ref int offset, LimitValue valueProperty, int insertPos)
    {
      // An empty value is never written here; callers remove its old text themselves.
      if (valueProperty.IsEmpty()) return;
      if (valueProperty.Current)
      {
        valueProperty.a(offset);
        return;
      }

      if (valueProperty.Binded)
      {
        valueProperty.a(offset);
        sb.Remove(valueProperty.vi, valueProperty.b - valueProperty.vi);
        sb.Insert(valueProperty.vi, valueProperty.c());

        // offset accumulates the net growth: Length minus the old span b - vi. The end is then
        // reset to match.
        offset = offset + (valueProperty.Length - valueProperty.b + valueProperty.vi);
        valueProperty.b = valueProperty.vi + valueProperty.Length;
        valueProperty.g();
        return;
      }

      // A value with no text yet is inserted before insertPos with a trailing comma, as in "LIMIT
      // 10,5"; inserting "10," adds 3 to offset. -1 means there is nowhere to insert.
      if (insertPos != -1)
      {
        string s = valueProperty.c() + ",";
        sb.Insert(insertPos, s);
        offset = offset + (s).Length;
        valueProperty.vi = insertPos;
        valueProperty.b = valueProperty.vi + valueProperty.Length;
        valueProperty.g();
      }
    }

    #region Nested type: LimitValue
    /// <summary>
    /// Stores a value of the limit clause (offset or count) as an object,
    /// which is either a number or a parameter marker.
    /// </summary>
    private sealed class LimitValue : SelectStatementNode
    {
      /// <summary>
      /// Store the property value of the SelectLimit
      /// </summary>
      private object propertyValue = null;

      #region Accessors

      /// <summary>
      /// Gets the value of the SelectLimit property. 
      /// </summary>
      public object GetValue()
      {
        return this.propertyValue;
      }

      /// <summary>
      /// Sets the value of the SelectLimit property. 
      /// </summary>
      public void SetValue(object value)
      {
        // Assigns and calls e() only on a real change, judged by Equals. Setting null over a value
        // counts. Repeating the same value does not. Boxed 5 differs from "5" and from 5L.
        if (this.propertyValue == null && value != null ||
          this.propertyValue != null && !this.propertyValue.Equals(value))
        {
          this.propertyValue = value;
          this.e();
        }
      }

      #endregion

      /// <summary>
      /// Override successor method.
      /// </summary>
      /// <returns></returns>
      public override string c()
      {
        if (this.propertyValue != null)
          return this.propertyValue.ToString();
        return string.Empty;
      }
      /// <summary>
      /// Gets a value indicating whether the value is not set.
      /// </summary>
      /// <value><c>true</c> if the value is null or an empty string; otherwise, <c>false</c>.</value>
      public bool IsEmpty()
      {
        // Only null or "" count as empty, so 0 is a set value and is written out.
        return this.propertyValue == null || this.propertyValue as string == "";
      }
    }
    #endregion

    #region ISelectNode Members:

    /// <summary>
    /// Updates the limit clause in the sql statement builder.
    /// </summary>
    internal void UpdateStatement(System.Text.StringBuilder sb, ref int offset)
    {
      if (this.Current && this.limitOffset.Current && this.limitCount.Current)
      {
        base.a(offset);
        this.limitCount.a(offset);
        this.limitOffset.a(offset);
        return;
      }

      if (this.Binded)
      {
        if (this.Marker)
        {
          // Replace the marker with the limit clause.
          if (!(this.limitCount.IsEmpty()))
          {
            base.a(offset);
            string s = "limit ";
            if (!(this.limitOffset.IsEmpty()))
            {
              s += this.limitOffset.c() + ",";
            }
            s += this.limitCount.c();

            // Inserted at the marker position. Without a count the marker is left unchanged.
            sb.Insert(this.vi, s);
            offset = offset + (s.Length - 1);
            base.b = this.vi + (s.Length - 1);
            return;
          }
        }
        else
        {
          // This limit clause is useless. remove it.
          if (this.limitCount.IsEmpty())
          {
            base.a(offset);
            // Without a count the clause cannot stand, so all of it goes. b is inclusive, hence b
            // - vi + 1 characters, and b becomes -1.
            sb.Remove(this.vi, base.b - this.vi + 1);
            offset = offset - (base.b - this.vi + 1);
            base.b = -1;
            return;
          }

          #region Use words pos
          this.vi += offset;

          // The offset lying after the count means the "count OFFSET offset" form; otherwise it is
          // the comma form.
          bool isWordAsDesConj = this.limitOffset.vi > this.limitCount.vi;
          if (isWordAsDesConj)
          {
            // The offset follows the count.
            if (this.limitOffset.IsEmpty())
            {
              // The offset is not set. However, we still have to delete its words.
              if (this.limitOffset.Binded)
              {
                // Removes from the end of the count to the end of the offset, e.g. " OFFSET 10" in
                // "LIMIT 5 OFFSET 10".
                sb.Remove(this.limitCount.b + offset,
                  this.limitOffset.b - this.limitCount.b);
                offset = offset - (this.limitOffset.b - this.limitCount.b);

                this.limitOffset.vi = this.limitOffset.b = -1;
              }
              UpdateValue(sb, ref offset, this.limitCount, -1);
            }
            else
            {
              // Values are updated in text order, since each call raises offset for everything
              // after it.
              UpdateValue(sb, ref offset, this.limitCount, -1);
              UpdateValue(sb, ref offset, this.limitOffset, -1);
            }
          }
          else
          {
            // The offset precedes the count (but never equals.)
            if (this.limitOffset.IsEmpty())
            {
              // The offset is not set. However, we still have to delete its words.
              if (this.limitOffset.Binded)
              {
                // Removes from the start of the offset up to the count, e.g. "10," in "LIMIT
                // 10,5".
                sb.Remove(this.limitOffset.vi + offset,
                  this.limitCount.vi - this.limitOffset.vi);
                offset = offset - (this.limitCount.vi - this.limitOffset.vi);

                this.limitOffset.vi = this.limitOffset.b = -1;
              }
              UpdateValue(sb, ref offset, this.limitCount, -1);
            }
            else
            {
              // Same text-order rule. A new offset is inserted in front of the count with its
              // comma.
              UpdateValue(sb, ref offset, this.limitOffset, this.limitCount.vi + offset);
              UpdateValue(sb, ref offset, this.limitCount, -1);
            }
          }
          base.b += offset;
          #endregion
        }
      }
      else
      {
        // An offset without a count is never written.
        if (!this.limitCount.IsEmpty())
        {
          // Get the pos where the insert is begun in the sb.
          this.vi = sb.Length + 1;

          string s = " limit ";
          sb.Append(s);

          if (!(this.limitOffset.IsEmpty()))
          {
            this.limitOffset.vi = this.vi + (s).Length - 1;
            this.limitOffset.b = this.limitOffset.vi + this.limitOffset.c().Length;
            sb.Append(this.limitOffset.c() + ",");
          }

          this.limitCount.vi = this.limitOffset.IsEmpty() ? this.vi + s.Length - 1 : this.limitOffset.b + 1;
          this.limitCount.b = this.limitCount.vi + this.limitCount.c().Length;
          sb.Append(this.limitCount.c());

          base.b = sb.Length - 1;
        }
      }
    }
    #endregion

    /// <summary>
    /// Get the string representation of the select fragment(lc).
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // Throws rather than render a clause with no count. The output omits the LIMIT keyword, e.g.
      // "10,5".
      if (this.limitCount.IsEmpty())
        throw new System.InvalidOperationException("Limit count is not set.");

      if (this.limitOffset.IsEmpty())
      {
        // Only the limit count is specified.
        return this.limitCount.c();
      }
      else
      {
        // Both limit offset and count are specified.
        return this.limitOffset.c() + "," + this.limitCount.c();
      }
    }

    #region Requirements
    /// <summary>
    /// Determines if the associated token is a valid value in MySql LIMIT clause.
    /// </summary>
    /// <param name="token"></param>
    /// <returns></returns>
    private static bool IsValueToken(Token token)
    {
      // Accepts any literal, ':' or '@' as named-parameter prefixes, and '?' as a positional
      // marker. Non-integer literals pass here but fail in ReadValue.
      if (
      token.Type == TokenType.Literal ||
        token.Type == TokenType.Operator && token.Value.ToString() == ":"
        || token.Type == TokenType.Var && (token.Value.ToString() == "@" ||
        token.Value.ToString() == "?")
      ) return true;
      return false;
    }
    /// <summary>
    /// Sets the LimitValue associated to the token to the value specified by the token.
    /// </summary>
    private static void ReadValue(Common.Lexer lexer, ref Token token, LimitValue valueProperty)
    {
      // b stays -1 until the whole value is read, so a value that fails to parse keeps no end
      // position.
      valueProperty.vi = token.StartPosition;
      valueProperty.b = -1;
      // Must in the form of integer.
      if (token.Type == TokenType.Literal)
      {
        // int.Parse throws FormatException for non-integer literals and OverflowException outside
        // Int32, e.g. 3000000000.
        valueProperty.SetValue(int.Parse(token.Value.ToString()));
      }
      else
      {
        string prefix = string.Empty;
        // Marker form is checked
        if (token.Value.ToString() != "?")
        {
          // The prefix is kept, so the stored value reads like "@n". A bare '?' is stored as "?".
          prefix = token.Value.ToString();
          token = lexer.GetNextToken();
          if (token.Type != TokenType.Identifier)
          {
            throw new System.InvalidOperationException("Error occurred while parsing LIMIT clause: invalid parameter name.");
          }
        }
        valueProperty.SetValue(prefix + token.Value.ToString());
      }

      // Used as an exclusive end: UpdateValue replaces b - vi characters. For a prefixed marker it
      // is the end of the name token.
      valueProperty.b = token.EndPosition;
    }
    #endregion

    #region SELECT LIMIT

    /// <summary>
    /// Called by the Lexer, parse Select Limit node.
    /// <code language="mysql">
    /// SELECT ...                              
    /// [LIMIT {[offset,] count | count OFFSET offset}]
    /// </code>
    /// </summary>
    /// <remarks>
    /// Remarks: With two arguments (non single tone word "offset"). 
    /// Last declared offset will override the former offset and the former will be considered as count
    /// </remarks>
    internal static MySqlSelectLimit Parse(Lexer lexer)
    {
      int position = lexer.Current.StartPosition;
      int length = 0;

      var offset = new LimitValue();
      var count = new LimitValue();
      // Syntax errors yield null. ReadValue still throws for a bad number or parameter name.
      var token = lexer.GetNextToken();

      #region Parse Select Limit
      // First value
      if (IsValueToken(token))
      {
        // The first value goes into offset provisionally. It becomes the count unless a comma
        // follows: "LIMIT 10, 5" has offset 10, count 5.
        ReadValue(lexer, ref token, offset);
        token = lexer.GetNextToken();

        if (token.Type == TokenType.Operator && token.Id == CommaTokenId)
        {
          // As the coming data must be type count.
          token = lexer.GetNextToken();
          if (IsValueToken(token))
          {
            ReadValue(lexer, ref token, count);
            length = token.EndPosition - 1;
          }
          else return null;
        }
        else if (token.Type == TokenType.Keyword && token.Id == OffsetTokenId)
        {
          // As the coming data must be type offset.
          token = lexer.GetNextToken();
          if (IsValueToken(token))
          {
            // "LIMIT 5 OFFSET 10": the value read first is the count, so it moves over and offset
            // is read afresh.
            count = offset;
            offset = new LimitValue();
            ReadValue(lexer, ref token, offset);

            length = token.EndPosition - 1;
          }
          else return null;
        }
        // No Second Value, deliberate the 1st one.
        else if (token.Type == TokenType.EOF ||
              token.Type == TokenType.Operator && token.ToString() == ";" ||
              token.Type == TokenType.Identifier && (token.Id == HavingTokenId ||
              token.Id == OrderTokenId ||
              token.Id == SemiTokenId))
        {
          // A lone value is the count. Here the lexer is left on the terminator; in the two-value
          // forms it is left on the last value token.
          count = offset;
          offset = new LimitValue();
          // Deliberate the terminator. which is not available.
          length = count.b - 1;
        }
        // Syntac Error
        else return null;
      }
      else return null;
      #endregion
      return new MySqlSelectLimit(position, length, offset, count);
    }
    #endregion
  }
}

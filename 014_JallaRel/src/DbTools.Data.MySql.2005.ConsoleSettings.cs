/*
 * Holds console session settings behind plain get/set properties with no validation, filled with
 * defaults by the constructor and copied by Clone. Arrays and the Random instance are shared by
 * reference between an instance and its clones, so changing an element of Flags or Rules through
 * one is visible through the other.
 */
using System;

internal class ConsoleSettings : ICloneable {
  // Fields
  private CipherAlgorithm mode;
  private AuthMethod[] flags;
  private ConsoleRule[] rules;
  private MacAlgorithm policy;
  private string title;
  private string name;
  private string label;
  private ConsoleHandler handler;
  private string terminalType;
  private int columns;
  private int rows;
  private int indent;
  private int offset;
  private Random generator;
  private int bufferSize;
  private bool enabled;
  private int maxSize;
  private string newLine;

  // Properties
  public CipherAlgorithm Mode {
    get { return this.mode; }
    set { this.mode = value; }
  }

  public AuthMethod[] Flags {
    get { return this.flags; }
    set { this.flags = value; }
  }

  public ConsoleRule[] Rules {
    get { return this.rules; }
    set { this.rules = value; }
  }

  public MacAlgorithm Policy {
    get { return this.policy; }
    set { this.policy = value; }
  }

  public string Title {
    get { return this.title; }
    set { this.title = value; }
  }

  public string Name {
    get { return this.name; }
    set { this.name = value; }
  }

  public string Label {
    get { return this.label; }
    set { this.label = value; }
  }

  public ConsoleHandler Handler {
    get { return this.handler; }
    set { this.handler = value; }
  }

  public string TerminalType {
    get { return this.terminalType; }
    set { this.terminalType = value; }
  }

  public int Columns {
    get { return this.columns; }
    set { this.columns = value; }
  }

  public int Rows {
    get { return this.rows; }
    set { this.rows = value; }
  }

  public int Indent {
    get { return this.indent; }
    set { this.indent = value; }
  }

  public int Offset {
    get { return this.offset; }
    set { this.offset = value; }
  }

  public Random Generator {
    get { return this.generator; }
    set { this.generator = value; }
  }

  public bool Enabled {
    get { return this.enabled; }
    set { this.enabled = value; }
  }

  public int BufferSize {
    get { return this.bufferSize; }
    set { this.bufferSize = value; }
  }

  public int MaxSize {
    get { return this.maxSize; }
    set { this.maxSize = value; }
  }

  public string NewLine {
    get { return this.newLine; }
    set { this.newLine = value; }
  }

  // Constructors
  public ConsoleSettings() {
    // Each new instance gets its own Random, though Clone replaces it with the source's instance.
    this.generator = new Random();
    this.policy = MacAlgorithm.HmacSha1;
    this.terminalType = "vt100";
    this.columns = 80;
    this.rows = 25;
    this.mode = CipherAlgorithm.TripleDes;
    // The array is created per instance, so two freshly constructed settings do not share it.
    this.flags = new AuthMethod[] { AuthMethod.KeyboardInteractive, AuthMethod.PublicKey, AuthMethod.Password };
    // Two slots with only index 1 set; index 0 stays null, so code reading Rules must allow a null
    // entry.
    this.rules = new ConsoleRule[2];
    this.rules[1] = ConsoleRule.Default;
    this.bufferSize = 4096;
    // 0x10000 is 65536, against a BufferSize default of 4096.
    this.maxSize = 0x10000;
    this.enabled = true;
    this.newLine = "\n";
  }

  // Interface methods
  public object Clone() {
    // Starting from the constructor means any field not assigned below keeps its default rather
    // than the source value: indent and offset come back as 0 and newLine as "\n" whatever the
    // original holds.
    ConsoleSettings settings = new ConsoleSettings();
    settings.policy = this.policy;
    // Only the array reference is copied, so the clone and the original share flags and rules.
    settings.flags = this.flags;
    settings.rows = this.rows;
    settings.rules = this.rules;
    settings.label = this.label;
    settings.handler = this.handler;
    settings.maxSize = this.maxSize;
    settings.name = this.name;
    settings.mode = this.mode;
    settings.generator = this.generator;
    settings.terminalType = this.terminalType;
    settings.title = this.title;
    settings.columns = this.columns;
    settings.bufferSize = this.bufferSize;
    settings.enabled = this.enabled;
    return settings;
  }
}

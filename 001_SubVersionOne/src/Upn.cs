namespace SubVersionOne
{
  using System;

  public class Upn
  {
    public Upn()
    {
      this.Username = string.Empty;
      this.DomainName = string.Empty;
    }

    /// <summary>
    /// Unlike the Value setter, which turns null into empty parts, this constructor rejects null.
    /// </summary>
    public Upn(string upn)
    {
      if (upn == null)
        throw new ArgumentNullException("upn");
      this.Value = upn;
    }

    public Upn(string username, string domainName)
    {
      if (username == null)
        throw new ArgumentNullException("username");
      if (domainName == null)
        throw new ArgumentNullException("domainName");
      this.Username = username;
      this.DomainName = domainName;
    }

    /// <summary>
    /// Copies both parts from value, which must not be null.
    /// </summary>
    public Upn(Upn value)
    {
      this.Username = value.Username;
      this.DomainName = value.DomainName;
    }

    public string Username { get; set; }

    public string DomainName { get; set; }

    public string Value
    {
      get
      {
        var str = this.Username;
        if (!String.IsNullOrWhiteSpace(this.DomainName))
          str = str + "@" + this.DomainName;
        return str;
      }
      set
      {
        this.Username = value ?? string.Empty;
        this.DomainName = string.Empty;
        if (value == null)
          return;
        var index = value.LastIndexOf('\\');
        if (index > -1)
        {
          this.DomainName = value.Substring(0, index);
          if (value.Length <= index)
            return;
          this.Username = value.Substring(index + 1, value.Length - index - 1);
        }
        else
        {
          // With neither separator, the whole text stays as Username and DomainName stays empty.
          // "a@b@c" gives user "a@b" and domain "c".
          index = value.LastIndexOf('@');
          if (index <= -1)
            return;
          this.Username = value.Substring(0, index);
          if (value.Length <= index)
            return;
          this.DomainName = value.Substring(index + 1, value.Length - index - 1);
        }
      }
    }

    public override string ToString()
    {
      return this.Value;
    }
  }
}

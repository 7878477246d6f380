/*
 * Plain data holders for a user, a mail entry and a coupon; only User's name constructor sets a
 * field.
 */
using UnityEngine;

public class User
{
    public string p1_name;
    public string p2_mail;

    public User() { }

    public User(string name)
    {
        p1_name = name;
    }
}

public class Mail
{
    public string message;
    public string time;
    public int reward;
    public int number;
}

public class Coupon
{
    public int type;
    public int use;
}

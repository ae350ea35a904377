/*
 * Serializable country record in which every value except id and zone is a string.
 */
using System;

[Serializable]
public class CountryData
{
    public int id;
    public string icon;
    public string countrycode;
    public string currency;
    public string fuhao;
    public int zone;
}

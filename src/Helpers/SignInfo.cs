/// <summary>What a build is signed with: the keystore, its passwords and alias, and the schemes.</summary>
public class SignInfo
{
    public string KeyStore;
    public string StorePass;
    public string Alias;
    public string KeyPass;
    public bool UseV1Sign = true;
    public bool UseV2Sign = true;
}

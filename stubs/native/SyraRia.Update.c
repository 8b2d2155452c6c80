/* Stand-in for the licence-key library SyraRia.Update.dll: it parses and makes no key, so every key
 * is refused (0) and no key string is produced. */
int GetKeyStruct(char *name, unsigned char *keyVersion, short *productID, unsigned char *distributionChannel,
                 unsigned char *featuresPurchased, unsigned char *featuresTrial, unsigned char *featuresTrialExpiration, int *serialNumber)
{
    return 0;
}

int GetKeyString(char *name, unsigned char keyVersion, short productID, unsigned char distributionChannel,
                 unsigned char featuresPurchased, unsigned char featuresTrial, unsigned char featuresTrialExpiration, int serialNumber)
{
    return 0;
}

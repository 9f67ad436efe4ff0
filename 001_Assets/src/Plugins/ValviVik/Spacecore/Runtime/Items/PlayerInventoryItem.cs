/*
 * Base for inventory item kinds. It wraps a server game item whose data and customisation are XML
 * nodes and exposes that item's fields through properties, most of which fall back to defaults
 * when nothing is stored. Subclasses supply Pack, Usable and Use. Unpack must run with a non-null
 * item before the developer, data, size and price accessors are read, since those read Storage
 * without a null check. The XML helpers turn the stored nodes into typed objects through
 * XmlSerializer.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using App;

public abstract class PlayerInventoryItem
{
	/// <summary>
	/// The wrapped server item. It is null until Unpack is given one, and the getters that check
	/// for null return placeholders in that case.
	/// </summary>
	protected GameItem<XmlNode, XmlNode> Storage;
	/// <summary>
	/// Fallback for BrandIcon, Icon and Preview when the stored value is null or empty.
	/// </summary>
	protected const string DefaultIcon = "";

	/// <summary>
	/// Filled by Unpack from the first three slash-separated parts of the stored category.
	/// </summary>
	public string CategoryOne = "";
    public string CategoryTwo = "";
    public string CategoryThree = "";

    public GameItemPatterns Patterns;

    public abstract string Pack();
	public abstract bool Usable { get; }
	public abstract void Use();

    internal int DeveloperID
    {
        get
        {
            return Storage.DeveloperID;
        }
    }

    internal string DeveloperName
    {
        get
        {
            return Storage.DeveloperName;
        }
    }

    /// <summary>
    /// Reads the data node as XML text. Setting it parses the text, replaces the node locally and
    /// sends the text to the server, ignoring the response. Malformed text makes LoadXml throw
    /// before anything is replaced or sent.
    /// </summary>
    internal string StoredDataString
    {
        get
        {
            return Storage.Data.OuterXml;
        }
        set
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(value);
            Storage.Data = doc.DocumentElement;
            AppBootstrap.SaveItemData(PlayerItemID, value, delegate (GenericResponse response)
            {
            });
        }
    }

    /// <summary>
    /// Virtual, so subclasses can read extra fields after calling it. A null storage is accepted
    /// and leaves Storage null.
    /// </summary>
    public virtual void Unpack(GameItem<XmlNode, XmlNode> storage)
    {
        Storage = storage;

        if(storage != null)
        {
            // A null or empty category leaves all three fields at their initial empty strings.
            if(!string.IsNullOrEmpty(storage.Category))
            {
                // For example, Hats/Summer gives Hats and Summer, and the missing third part, like
                // any empty part, becomes the translated GeneralOthers text.
                string[] categories = storage.Category.Split(new char[] { '/' });

                if (categories != null)
                {
                    CategoryOne = categories.Length > 0 && !string.IsNullOrEmpty(categories[0]) ? categories[0] : ValviVik.Teldevik.Utility.Translation.Get("GeneralOthers");
                    CategoryTwo = categories.Length > 1 && !string.IsNullOrEmpty(categories[1]) ? categories[1] : ValviVik.Teldevik.Utility.Translation.Get("GeneralOthers");
                    CategoryThree = categories.Length > 2 && !string.IsNullOrEmpty(categories[2]) ? categories[2] : ValviVik.Teldevik.Utility.Translation.Get("GeneralOthers");
                }
            }
        }
    }

    /// <summary>
    /// Turns the data node into a T. An empty Container element gives null. Otherwise the node's
    /// XML is wrapped in an element named by T's full type name, and the Container tags are
    /// stripped so the children sit directly under that root. For a type named Foo, a Container
    /// holding an X element becomes a Foo element holding X, which XmlSerializer then reads.
    /// </summary>
    public T GetDataAs<T>() where T : class
    {
        if (Storage.Data == null || Storage.Data.OuterXml == "<Container />" || Storage.Data.OuterXml == "<Container/>")
            return null;
        string xml = "<" + typeof(T).ToString() + ">" + Storage.Data.OuterXml + "</" + typeof(T).ToString() + ">";
        xml = xml.Replace("<Container>", "");
        xml = xml.Replace("</Container>", "");
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            T item = serializer.Deserialize(new StringReader(xml)) as T;
            return item;
        }
        catch(InvalidOperationException exc)
        {
            Debug.LogError(exc);
            Debug.LogError("XML: " + xml);
            throw;
        }
    }

    /// <summary>
    /// Serialises item to an XML string with XmlSerializer. It only returns the text and stores
    /// nothing itself.
    /// </summary>
    protected string SaveData<T>( T item) where T : class
    {
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter output = new StringWriter();
            serializer.Serialize(output, item);
            return output.ToString();
        }
        catch (InvalidOperationException serializeException)
        {
            Debug.LogError(serializeException);
            throw;
        }
    }

    public virtual string DisplayUseKeywordAs { get { return "Use"; } }

    /// <summary>
    /// Picks the image source in order: Icon, then Preview, then a bundled placeholder resource.
    /// Both web sources are resolved to URLs through AppBootstrap.
    /// </summary>
    public virtual UnityEngine.Texture2D Icon2D
    {
        get
        {
            if (!string.IsNullOrEmpty(Icon))
            {
                var url = AppBootstrap.GetItemAssetUrl(Icon);
                return AssetLoader.LoadWebTexture(url, false, false);
            }
            else if (!string.IsNullOrEmpty(Preview))
            {
                var url = AppBootstrap.GetItemAssetUrl(Preview);
                return AssetLoader.LoadWebTexture(url, false, false);
            }
            else
            {
                return AssetLoader.LoadTextureResource("Interface/MissingInventoryItem");
            }
        }
    }

    /// <summary>
    /// Same conversion as GetDataAs, applied to the customisation node instead of the data node.
    /// </summary>
    public T GetCustomisationAs<T>() where T : class
    {
        if (Storage.Customization == null || Storage.Customization.OuterXml == "<Container />" || Storage.Customization.OuterXml == "<Container/>")
            return null;
        string xml = "<" + typeof(T).ToString() + ">" + Storage.Customization.OuterXml + "</" + typeof(T).ToString() + ">";
        xml = xml.Replace("<Container>", "");
        xml = xml.Replace("</Container>", "");
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            T item = serializer.Deserialize(new StringReader(xml)) as T;
            return item;
        }
        catch (InvalidOperationException exc)
        {
            Debug.LogError(exc);
            Debug.LogError("XML: " + xml);
            throw;
        }
    }

    public int SizeKB
    {
        get
        {
            // A stored size of 0 is reported as 128.
            return Storage.FilesizeInKB == 0 ? 128 : Storage.FilesizeInKB;
        }
    }

	/// <summary>
	/// MiosPrice maps to the stored Price, while GoldPrice maps to CreditPrice.
	/// </summary>
	public int MiosPrice
    {
        get
        {
            return Storage.Price;
        }
    }

	public int GoldPrice
    {
        get
        {
            return Storage.CreditPrice;
        }
    }

    public virtual float Cooldown
    {
        get
        {
            return 1f;
        }
    }

    public virtual bool CanPreview
    {
        get
        {
            return false;
        }
    }

	public virtual void GeneratePreview(GameObject target)
	{
	}

    /// <summary>
    /// Unlike the icon properties, these text getters return the stored value even when it is null
    /// or empty. Only a missing Storage gives Unknown.
    /// </summary>
    public virtual string Category
    {
        get
        { 
            if(Storage != null)
            {
                return Storage.Category;
            }

            return "Unknown"; }
    }

    public virtual int Grid
    {
        get
        {
            if (Storage != null)
            {
                return Storage.Grid;
            }
            return 0;
        }
    }


    public virtual string Description
    {
        get
        { 
            if(Storage != null)
            {
                return Storage.Description;
            }

            return "Unknown"; }
    }

    public virtual string Name
    {
        get
        {
            if (Storage != null)
            {
                return Storage.Name;
            }

            return "Unknown"; 
        }
    }

    public virtual string Brand
    {
        get
        {
            if (Storage != null)
            {
                return Storage.Brand;
            }

            return "Unknown";
        }
    }

    public virtual string BrandIcon
    {
        get
        {
            if (Storage != null)
            {
                if (!string.IsNullOrEmpty(Storage.BrandIcon))
                {
                    return Storage.BrandIcon;
                }
            }
            return DefaultIcon;
        }
    }

    public virtual string Icon
    {
        get
        {
            if(Storage != null)
            {
                if(!string.IsNullOrEmpty(Storage.Icon))
                {
                    return Storage.Icon;
                }
            }
            return DefaultIcon;
        }
    }

    public virtual string Preview
    {
        get
        {
            if (Storage != null)
            {
                if (!string.IsNullOrEmpty(Storage.Preview))
                {
                    return Storage.Preview;
                }
            }
            return DefaultIcon;
        }
    }

    /// <summary>
    /// With no stored item, this reports PlayerInventoryItem rather than the subclass name.
    /// </summary>
    public string Type
    {
        get
        {
            if(Storage != null)
            {
                return Storage.TypeCode;
            }

            return "PlayerInventoryItem";
        }
    }

    public int ItemID
    {
        get
        {
            if(Storage != null)
            {
                return Storage.ItemID;
            }
            return 0;
        }
    }

    /// <summary>
    /// PlayerInventory matches purchases against this id to replace older entries. It is 0 while
    /// nothing is stored.
    /// </summary>
    public int PlayerItemID
    {
        get
        {
            if (Storage != null)
            {
                return Storage.PlayerGameItemID;
            }
            return 0;
        }
    }

    public int RateNumber
    {
        get
        {
            if (Storage != null)
            {
                return Storage.RateNumber;
            }
            return 0;
        }
    }

    public int RateScore
    {
        get
        {
            if (Storage != null)
            {
                return Storage.RateScore;
            }
            return 0;
        }
    }

    public int DefaultOrder
    {
        get
        {
            if(Storage != null)
            {
                return Storage.DefaultOrder;
            }
            return 0;
        }
    }

    public int Skeleton
    {
        get
        {
            if(Storage != null)
            {
                return Storage.Skeleton;
            }
            return 0;
        }
    }

    public string ResourcePath
    {
        get
        {
            if(Storage != null)
            {
                return Storage.Path;
            }
            return "";
        }
    }

    /// <summary>
    /// Unchecked cast to a subclass. Asking for a kind this object is not throws
    /// InvalidCastException.
    /// </summary>
    public virtual T As<T>() where T : PlayerInventoryItem
    {
        return (T)this;
    }
}

/*
 * Keeps a catalogue of countries and their varieties as an XML document. Each variety can carry
 * Regions, Images, Files, GeneralAttribute and Attributes container elements, and each conditional
 * attribute can carry a Conditions list. The CreateElement override turns every element with one
 * of the known local names into an instance of the matching element class, whether it is built
 * through CreateElement or read by Load, and the other methods rely on that when they cast query
 * results. Lookups match the Name attribute (Cpt for conditions) through XPath strings. Add
 * methods append a child to a container the caller first got from a Select method, and Get methods
 * copy query results into string DataTables. Among these methods only the two-argument AddVariety
 * writes the document back to the file given at construction.
 */
#region Using Directives

using Brabetra.ES.VareitalSelectionEditor;
using System;
using System.Data;
using System.Xml;

#endregion
namespace Brabetra.ES.VareitalSelectionEditor
{
    /// <summary>
    /// Derives from XmlDocument so the catalogue can be loaded, queried with XPath and saved with
    /// the base class members, while the element subclasses come from the CreateElement override.
    /// </summary>
    public class MainVariety: XmlDocument
    {
        /// <summary>
        /// Path given to the loading constructor, which the two-argument AddVariety reuses to save;
        /// it stays null with the parameterless constructor, so that save step is skipped.
        /// </summary>
        string XmlFileName;
        /// <summary>
        /// Loads an existing catalogue from the file. The path is stored before Load, so it is set
        /// whenever construction succeeds.
        /// </summary>
        public MainVariety(string FileName)
        {
            try
            {
            XmlFileName = FileName;
            this.Load(FileName);
            }
            catch(Exception ex)
            {
                // The bare throw passes the load failure on with its original stack trace, so a
                // missing file or malformed XML reaches the caller and no instance is returned.
                XmlFileName = "";
                throw;
            }

        }
        public MainVariety()
        {
            // Starts an empty catalogue with a Root element holding an empty Countries element; no
            // path is kept, so nothing here saves automatically.
            this.LoadXml("<Root><Countries/></Root>");

        }
        //Create inside XmlDocument any element which is derived From XmlElement
        public override XmlElement CreateElement( string prefix, string lname, string nsuri)
        {
            // Load and AddCountry reach this override for each element, and the switch picks the
            // subclass on the local name alone; prefix and namespace are passed on but play no
            // part in the choice. For example, reading a Region element yields a Region object,
            // which is what lets later code cast SelectSingleNode results to Region.
            switch(lname)
            {
                case "Country":
                    return new Country(prefix,lname,nsuri,this);
                
                case "Regions":
                    return new Regions(prefix,lname,nsuri,this);
                
                case "Region":
                    return new Region(prefix,lname,nsuri,this);
                
                case "Variety":
                    return new Variety(prefix,lname,nsuri,this);
                
                case "Attribute":
                    return new Attribute(prefix,lname,nsuri,this);
                
                case "GeneralAttribute":
                    return new GeneralAttribute(prefix,lname,nsuri,this);

                case "Attributes":
                    return new Attributes(prefix,lname,nsuri,this);

                case "Conditions":
                    return new Conditions(prefix,lname,nsuri,this);
                
                case "Condition":
                    return new Condition(prefix,lname,nsuri,this);

                case "Images":
                    return new Images(prefix,lname,nsuri,this);
                
                case "Image":
                    return new Image(prefix,lname,nsuri,this);

                case "Files":
                    return new Files(prefix,lname,nsuri,this);
                
                case "File":
                    return new File(prefix,lname,nsuri,this);

                default:
                    // Any other name, such as Root or Countries, becomes a plain XmlElement, so
                    // those nodes cannot be cast to the element classes.
                    return base.CreateElement(prefix,lname,nsuri);
            }
        }      
        
        
//Country Element  Methods
/*--------------Add----------------*/    
        public void AddCountry(string En_Name)
        {
          
            // Going through CreateElement returns a Country object because of the override above,
            // and that is what makes the cast valid.
            Country cn = (Country)this.CreateElement("","Country","");
                cn.Country_Name = En_Name;
            // The country is appended directly under the root element, beside the Countries
            // element rather than inside it; the three-argument overload is the one that targets
            // Countries.
            this.DocumentElement.AppendChild(cn);
        }

        public void AddCountry(string En_Name, string Ar_Name)
        {
            Country cn = (Country)this.CreateElement("","Country","");
            cn.Country_Name = En_Name;
            cn.Ar_Country_Name = Ar_Name;
            this.DocumentElement.AppendChild(cn);
        }
        public void AddCountry(string En_Name,string Ar_Name,bool ContriesNodeExist)
        {
             // When the flag is false, or when no Countries element is found, nothing is added and
             // no error is raised.
             if(ContriesNodeExist)
             {
                   // The path is relative to the root, so only a Countries element that is a
                   // direct child of Root is found.
                   XmlNode countries = this.DocumentElement.SelectSingleNode("Countries");
                   if(countries != null)
                   {
                        Country cn = (Country)this.CreateElement("","Country","");
                   
                        cn.Country_Name = En_Name;
                        cn.Ar_Country_Name = Ar_Name;
                        countries.AppendChild(cn);   
                   }
             }
        }

/*--------------Delete-------------*/
        public void DeleteCountry(string En_Name)
        {
           // The // path searches the whole document, so a Country is found whether it sits under
           // Root or under Countries; with duplicate names only the first in document order is
           // removed. A null result casts to null and falls through to the check below.
           Country cn = 
               (Country)this.DocumentElement.SelectSingleNode(
               "//Country[@Name=" + XPathUtil.XPathLiteral(En_Name) + "]");
           if(cn !=null)
           {
            // RemoveAll clears the children and attributes of the element before it is detached,
            // so any reference the caller still holds to this Country is left empty as well.
            cn.RemoveAll();
            cn.ParentNode.RemoveChild(cn);
           }
          
          
        }
        //Change Country Name    
        public void ChangeCountryName
        (string OLd_En_Name,string New_En_Name,string Old_Ar_Name ,string New_Ar_Name)
            {
                // The country is found by its current English name, and each name is then replaced
                // only when its present value equals the old value passed in. For example, with
                // old names A and B against a country holding A and C, only the English name
                // changes and the Arabic name stays C.
                Country cn =(Country) this.DocumentElement.SelectSingleNode("//Country[@Name=" + XPathUtil.XPathLiteral(OLd_En_Name) + "]");
                if (cn != null)
                {
                    if (cn.Ar_Country_Name == Old_Ar_Name)
                        cn.Ar_Country_Name = New_Ar_Name;
                    if (cn.Country_Name == OLd_En_Name)
                        cn.Country_Name = New_En_Name ;
                }
            }
        //Regions Element Methods  
      public Regions SelectRegions(Variety varObject)
        {
         // Looks only at direct children of the variety and returns the first Regions element, or
         // null if AddRegions has not been called for it.
         Regions rg = (Regions)varObject.SelectSingleNode("Regions");
         if (rg != null)
           {
              return rg;
             }
              return null;
        }    
/*----------------Add-----------------*/
        public void AddRegion(Regions rg, string RegionName,string RegionArabicName)
        {
          // The region is constructed for the document that owns the container, which is the
          // document AppendChild requires the new node to belong to.
          Region rn = new Region("","Region","",rg.OwnerDocument);
          rn.Region_Name = RegionName;
          rn.Ar_Region_Name = RegionArabicName;
          rg.AppendChild(rn);
        }
        
/*--------------Delete-------------*/
        public void DeleteRegion(Regions rg, string regionName)
        {
            // The search is relative to this Regions container, so a region with the same name
            // under another variety is not touched.
            Region rn =(Region) rg.SelectSingleNode("Region[@Name="  + XPathUtil.XPathLiteral(regionName) + "]");
           if(rn !=null)
           {
            rn.RemoveAll();
            rn.ParentNode.RemoveChild(rn);
           }
        }
        
        //Change Region Name
        public void ChangeRegionName(Regions rg ,string Old_Region_Name, string New_region_Name , 
            string Old_ArRegion_Name ,  string New_ArRegion_Name )
                  
        {
                // Unlike the country and variety renames, both names are overwritten without
                // comparing them to old values; the old English name serves to locate the region.
                Region rn = (Region)rg.SelectSingleNode("Region[@Name=" + XPathUtil.XPathLiteral(Old_Region_Name) + "]");
                if (rn != null)
                {
                  rn.Region_Name = New_region_Name;
                rn.Ar_Region_Name = New_ArRegion_Name;
                }
           
            
        }
         //Get Regions
       public   XmlNodeList GetRegionsNodeList(string VarietyName)
       {
            // The variety is matched by name anywhere in the document, so if two countries both
            // have a variety with this name, their regions come back together in document order.
            return this.DocumentElement.SelectNodes("//Variety[@Name=" + XPathUtil.XPathLiteral(VarietyName) +"]/Regions/Region");

        }    
       /// <summary>
       /// Runs any XPath expression with the root element as the context node.
       /// </summary>
       private XmlNodeList GetNodeList(string SrchStr)
       {
           {
               return this.DocumentElement.SelectNodes(SrchStr);
           }
       }

        /// <summary>
        /// Builds a two-column table, Name and ArabicName, with one row per region in query order;
        /// an unknown variety gives an empty table, not null.
        /// </summary>
        public  DataTable GetRegion(string VarietyName)
       {
                DataTable tbRegion = new DataTable();
                tbRegion.Columns.Add("Name");
                tbRegion.Columns.Add("ArabicName");   
                XmlNodeList regionList = GetRegionsNodeList(VarietyName);
                   
                    // Each node is cast to Region, which holds because CreateElement produces a
                    // Region for every element with that local name.
                    for(int i=0; i< regionList.Count; i++)
                    {
                        DataRow row = tbRegion.NewRow();
                        row[0] = ((Region)regionList[i]).Region_Name;
                        row[1] = ((Region)regionList[i]).Ar_Region_Name;
                        tbRegion.Rows.Add(row);
                    }
                    return tbRegion;
       }  
    //Variety Element Methods
    
        //Selecting
        public Country SelectCountry_Var(string Country_Name)
        {
           // Same lookup as SelectCountry_Att and SelectCountry_Con: the first Country anywhere in
           // the document with this Name, or null.
           Country cn =  (Country)this.DocumentElement.SelectSingleNode("//Country[@Name=" + XPathUtil.XPathLiteral(Country_Name) +"]");
            if(cn !=null)
              {
                return cn;
              }
            return null;
        }
    /*----------------Add-----------------*/
        public void AddVariety(Country cn,string VarietyName)
        {
            // The new variety has no containers yet; AddRegions, AddImages, AddFiles,
            // AddGeneralAttribute and AddConditionalAttribute append them separately.
            Variety v = new Variety("","Variety","",cn.OwnerDocument);
                v.Variety_Name = VarietyName;
            cn.AppendChild(v);
            // The save happens only when the document came from a file. Save writes out the whole
            // document, including any earlier unsaved edits, not just the new variety.
            if (!string.IsNullOrEmpty(this.XmlFileName))
                this.Save(this.XmlFileName);
        }
        /// <summary>
        /// Also sets the Arabic name but, unlike the two-argument overload, does not save, so the
        /// caller must call Save to keep the change on disk.
        /// </summary>
        public void AddVariety(Country cn, string VarietyName, string VarietyArabicName)
        {
            Variety v = new Variety("", "Variety", "", cn.OwnerDocument);
            v.Variety_Name = VarietyName;
            v.Ar_Variety_Name = VarietyArabicName;
            cn.AppendChild(v);
        }
    /*--------------Delete-------------*/
        public void DeleteVariety(Country cn,string VarietyName)
        {
            // The search is limited to direct Variety children of this country, and only the first
            // match is cleared and removed.
            Variety v =(Variety) cn.SelectSingleNode("Variety[@Name=" + XPathUtil.XPathLiteral(VarietyName) + "]");
            if(v !=null)
            {
                 v.RemoveAll();
                v.ParentNode.RemoveChild(v);
             }
               
        }
        //Change Variety Name
        public void ChangeVarietyName(Country cn, string OLd_En_Name, string New_En_Name, string Old_ArabicName, string New_ArabicName)
        {
            // Same compare-and-replace rule as ChangeCountryName: the variety is found by its
            // English name, and each name changes only when it still equals the old value given.
            Variety v = (Variety)cn.SelectSingleNode("Variety[@Name=" + XPathUtil.XPathLiteral(OLd_En_Name) + "]");

            if (v!=null)
            {
                if (v.Ar_Variety_Name == Old_ArabicName)                
                    v.Ar_Variety_Name = New_ArabicName;                
                if (v.Variety_Name == OLd_En_Name)
                    v.Variety_Name = New_En_Name;
            }

        }
        public XmlNodeList GetVarietiesNodeList(string CountryName)
        {
            // Returns only Variety elements directly under the matching country; if the country
            // name appears twice, the varieties of both come back.
            return this.DocumentElement.SelectNodes("//Country[@Name=" + XPathUtil.XPathLiteral(CountryName) + "]/Variety");
        }

        public XmlNodeList GetAllRegionsNodeList(string CountryName)
        {
            // The // before Regions allows Regions at any depth under the country, so the regions
            // of every variety of the country come back together, possibly with repeated names.
            return this.DocumentElement.SelectNodes("//Country[@Name=" + XPathUtil.XPathLiteral(CountryName) + "]//Regions/Region");
        }
    
        public Variety SelectVariety_Con(string CountryName,string varietyName)
        {
            // Both names must match and the variety must be a direct child of that country;
            // returns null when either is absent.
            Variety v = (Variety)this.DocumentElement.SelectSingleNode(
                "//Country[@Name=" + XPathUtil.XPathLiteral(CountryName) +
                "]/Variety[@Name=" + XPathUtil.XPathLiteral(varietyName) + "]");
             if(v !=null)
              {
                return v;
              }
            return null;        
        }
        /// <summary>
        /// Table of Name and ArabicName for every variety of the country, in document order.
        /// </summary>
        public DataTable GetVarieties(string CountryName)
        {
            DataTable tbVariety = new DataTable();
             tbVariety.Columns.Add("Name");
            tbVariety.Columns.Add("ArabicName");   

            XmlNodeList varietyList= GetVarietiesNodeList(CountryName);
            for (int i = 0; i < varietyList.Count; i++)
            {
                DataRow row = tbVariety.NewRow();
                row[0] = ((Variety)varietyList[i]).Variety_Name;
                row[1] = ((Variety)varietyList[i]).Ar_Variety_Name;
                tbVariety.Rows.Add(row);
            }
            return tbVariety;

        }

        public DataTable GetAllRegions(string CountryName)
        {
            DataColumn[] PrimaryKey = new DataColumn[1];
           DataTable tbRegion = new DataTable("The Regions");
            tbRegion.Columns.Add("Name");
            tbRegion.Columns.Add("ArabicName");
          
           // Making Name the primary key means a row whose name is already in the table is
           // rejected when it is added.
           PrimaryKey[0] = tbRegion.Columns[0];
           
           tbRegion.PrimaryKey = PrimaryKey;
           
           
            
            XmlNodeList regionList = GetAllRegionsNodeList(CountryName);
            for (int i = 0; i < regionList.Count; i++)
            {
                DataRow row = tbRegion.NewRow();
                // Adding a duplicate Name throws, and the empty catch drops that row, so each
                // region name appears once, taken from its first occurrence. For example, regions
                // North, South and North spread over two varieties give two rows.
                try
                {
                    row[0] = ((Region)regionList[i]).Region_Name;
                    row[1] = ((Region)regionList[i]).Ar_Region_Name;                   
                    tbRegion.Rows.Add(row);
                }
                catch (Exception x)
                {

                }


            }
            return tbRegion;

        }

            /// <summary>
            /// Overload narrowed to one named variety under one named country; it yields a single
            /// node unless names repeat.
            /// </summary>
            public XmlNodeList GetVarietiesNodeList(string CountryName, string varietyName)
        {
                      return this.DocumentElement.SelectNodes("//Country[@Name=" + XPathUtil.XPathLiteral(CountryName) + "]" +      "/Variety[@Name=" + XPathUtil.XPathLiteral(varietyName) + "]");
        }   
  
             
            /// <summary>
            /// Table with the Name and ArabicName of that variety; empty when the pair is not
            /// found.
            /// </summary>
            public DataTable GetVariety(string CountryName,string varietyName)
            {
                DataTable tbVariety = new DataTable();
                tbVariety.Columns.Add("Name");
                tbVariety.Columns.Add("ArabicName");   

                XmlNodeList varietyList = GetVarietiesNodeList(CountryName, varietyName);
                for (int i = 0; i < varietyList.Count; i++) 
                {
                    DataRow row = tbVariety.NewRow();
                    row[0] = ((Variety)varietyList[i]).Variety_Name;
                    row[1] = ((Variety)varietyList[i]).Ar_Variety_Name;
                    tbVariety.Rows.Add(row);
                }
                return tbVariety;
                
            }

            /// <summary>
            /// Gives the same table as GetVariety for the same arguments, since both run the same
            /// query and fill the same columns.
            /// </summary>
            public DataTable GetVarieties(string CountryName,string VarietyName)
            {
                DataTable tbVariety = new DataTable();
                tbVariety.Columns.Add("Name");
                tbVariety.Columns.Add("ArabicName");
                XmlNodeList varietyList = GetVarietiesNodeList(CountryName, VarietyName);
                for(int i=0; i< varietyList.Count; i++)
                    {
                        DataRow row = tbVariety.NewRow();
                        row[0] = ((Variety)varietyList[i]).Variety_Name;
                        row[1] = ((Variety)varietyList[i]).Ar_Variety_Name;
                        tbVariety.Rows.Add(row);
                    }
                    return tbVariety;
            }      
        /*----------------Add-----------------*/
        public void AddRegions(Variety VarietyObject)
        {
          // Appends a new empty Regions container. Calling it twice gives two containers, and
          // SelectRegions then returns only the first.
          Regions rg = new Regions("","Regions","",VarietyObject.OwnerDocument);
          VarietyObject.AppendChild(rg);
         
        }
/*------------------Images-----------------*/
        public void AddImages(Variety VarietyObject)
        {
          // Appends a new empty Images container; as with Regions, a second call adds a second
          // container that SelectImages will not return.
          Images img = new Images("","Images","",VarietyObject.OwnerDocument);
          VarietyObject.AppendChild(img);
         
        }
        /// <summary>
        /// Returns the first Images child of the variety, or null when none has been added.
        /// </summary>
        public Images SelectImages(Variety VarietyObject)
        {
         Images img = (Images)VarietyObject.SelectSingleNode("Images");
         if (img != null)
           {
              return img;
             }
              return null;
        }
        /// <summary>
        /// Creates an Image for the container's owning document, sets its name and appends it last
        /// in the list.
        /// </summary>
        public void AddImage(Images img, string ImageName)
        {
          Image ri = new Image("","Image","",img.OwnerDocument);
            ri.Image_Name=ImageName;
            img.AppendChild(ri);
        }
        public void DeleteImage(Images ImagesObject, string imageName)
        {
            // Matches the first Image with this Name inside this container only.
            Image ri = (Image)ImagesObject.SelectSingleNode("Image[@Name=" + XPathUtil.XPathLiteral(imageName) + "]");
            if (ri != null)
            {
                // Unlike most deletes here, the image is detached without RemoveAll, so a
                // reference the caller holds keeps its contents.
                ImagesObject.RemoveChild(ri);

            }
        }
        /// <summary>
        /// Renames the first matching image and does nothing when no image has the old name.
        /// </summary>
        public void ChangeImageName(Images ImagesObject, string Old_image_Name, string New_image_Name)
        {
            Image ri = (Image)ImagesObject.SelectSingleNode("Image[@Name=" + XPathUtil.XPathLiteral(Old_image_Name) + "]");
            if ( ri !=null)
                ri.Image_Name = New_image_Name;
        }
        public XmlNodeList GetImagesNodeList(string VarietyName)
        {
            // Images of every variety with this name anywhere in the document, in document order.
            return this.DocumentElement.SelectNodes("//Variety[@Name=" + XPathUtil.XPathLiteral(VarietyName) +"]/Images/Image");
         }
        /// <summary>
        /// One-column table of image names; empty when the variety or its Images container is
        /// missing.
        /// </summary>
        public DataTable GetImages(string VarietyName)
            {
                
                DataTable tbImage = new DataTable();
                tbImage.Columns.Add("Name");
            
                XmlNodeList imageList = GetImagesNodeList(VarietyName);
                for(int i=0; i< imageList.Count; i++)
                    {
                        DataRow row = tbImage.NewRow();
                        row[0] = ((Image)imageList[i]).Image_Name;
                        tbImage.Rows.Add(row);
                    }
                    return tbImage;
            }
        //File Methods
        public void AddFiles(Variety VarietyObject)
        {

            // Appends an empty Files container to the variety, which AddUploadedFile then receives
            // through SelectUploadedFiles.
            Files f = new Files("","Files","",VarietyObject.OwnerDocument);
        VarietyObject.AppendChild(f);
         
        }
        /// <summary>
        /// Returns the first Files child of the variety, or null.
        /// </summary>
        public Files SelectUploadedFiles(Variety VarietyObject)
        {
        Files f = (Files)VarietyObject.SelectSingleNode("Files");
        
         if (f != null)
           {
            return f;
             }
              return null;
        }
        /// <summary>
        /// Creates a File for the container's owning document, sets its name and appends it last.
        /// </summary>
        public void AddUploadedFile(Files f, string FileName)
        {
          File fi = new File("","File","",f.OwnerDocument);
            fi.File_Name=FileName;
            f.AppendChild(fi);
        }
        public void DeleteUploadedFile(Files FilesObject, string FileName)
        {
            // Removes the first File with this Name from this container only, without clearing it
            // first.
            File fi = (File)FilesObject.SelectSingleNode("File[@Name=" + XPathUtil.XPathLiteral(FileName) + "]");
            if (fi != null)
            {
                FilesObject.RemoveChild(fi);

            }
        }
        /// <summary>
        /// Renames the first matching file; no match leaves the container unchanged.
        /// </summary>
        public void ChangeFileName(Files FilesObject, string Old_File_Name, string New_File_Name)
        {
            File fi = (File)FilesObject.SelectSingleNode("File[@Name=" + XPathUtil.XPathLiteral(Old_File_Name) + "]");
            if (fi != null)
                fi.File_Name = New_File_Name;
        }
        public XmlNodeList GetFilesNodeList(string VarietyName)
        {
            // Files of every variety with this name anywhere in the document.
            return this.DocumentElement.SelectNodes("//Variety[@Name=" + XPathUtil.XPathLiteral(VarietyName) +"]/Files/File");
         }
        /// <summary>
        /// One-column table of file names; empty when nothing matches.
        /// </summary>
        public DataTable GetFiles(string VarietyName)
            {
                
                DataTable tbFile = new DataTable();
                tbFile.Columns.Add("Name");
            
                XmlNodeList FileList = GetFilesNodeList(VarietyName);
                for(int i = 0; i< FileList.Count; i++)
                    {
                        DataRow row = tbFile.NewRow();
                        row[0] = ((File)FileList[i]).File_Name;
                        tbFile.Rows.Add(row);
                    }
                    return tbFile;
            }
      /******************************************* Attributes*****************************************/
       
        /*Country*/
        public Country SelectCountry_Att(string Country_Name)
        {
           // Identical lookup to SelectCountry_Var and SelectCountry_Con.
           Country cn =  (Country)this.DocumentElement.SelectSingleNode("//Country[@Name=" + XPathUtil.XPathLiteral(Country_Name) +"]");
            if(cn !=null)
              {
                return cn;
              }
            return null;
        }
        /// <summary>
        /// Finds the first variety with this name anywhere in the document, so same-named varieties
        /// in different countries are not told apart.
        /// </summary>
        public Variety SelectVariety(string Variety_Name)
        {
            Variety vr = (Variety)this.DocumentElement.SelectSingleNode("//Variety[@Name=" + XPathUtil.XPathLiteral(Variety_Name) + "]");
            if(vr !=null)
              {
                return vr;
              }
            return null;
        }
              
        /*----------------GeneralAttribute---------------*/
        public GeneralAttribute SelectGeneralAttribute(Variety varObject)
        {
         // Returns the first GeneralAttribute child, the container that the general AddAttribute,
         // DeleteAttribute and ChangeAttributeData work on.
         GeneralAttribute gen = (GeneralAttribute)varObject.SelectSingleNode("GeneralAttribute");
         if (gen != null)
           {
              return gen;
             }
        return null;
        }

        //ConditionalAttribute
        public Attributes SelectConditionalAttribute(Variety varObject)
        {
            // Conditional attributes live in an Attributes child, separate from GeneralAttribute;
            // returns null when AddConditionalAttribute has not been called.
            // SelectConditionalAttributeNode does the same lookup.
            Attributes conAtt = (Attributes)varObject.SelectSingleNode("Attributes");
            if (conAtt != null)
            {
                return conAtt;
            }
            return null;
        }
       /// <summary>
       /// Returns the first Attribute in the conditional container with this Name, whatever its
       /// Value.
       /// </summary>
       public Attribute SelectCondChildAttribute
            (Attributes ConditionalAttributeObject,string attName)
        {
              Attribute att=(Attribute) ConditionalAttributeObject.SelectSingleNode("Attribute[@Name="
                 +XPathUtil.XPathLiteral(attName) + "]");
              if(att !=null)
              {
                return att;
              }
              return null;

        }
        public Attribute SelectCondChildAttribute
        (Attributes ConditionalAttributeObject,string attName,string Value)
        {

       
            // Both predicates must hold, so this picks the attribute with this Name and this
            // Value, which matters when one name appears with several values.
            Attribute att= (Attribute)ConditionalAttributeObject.SelectSingleNode(
          "Attribute[@Name="	 + XPathUtil.XPathLiteral(attName)+ "][" +
          "@Value="+XPathUtil.XPathLiteral(Value)+"]");
            if(att !=null)
            {
                return att;
             }
            return null;
        }
     


        /// <summary>
        /// Sets all nine fields of a general attribute. AttributeType comes before the value
        /// arguments in the signature, so positional callers must keep that order.
        /// </summary>
        public void AddAttribute(GeneralAttribute genAtt,string AttributeName,string AttributeArabicName, string AttribiteProp,string AttributePrompt,string AttributeArabicPrompt,string AttributeType,string AttributeValue,string AttributeArabicValue,string AttribueCpt)
        {
            Attribute att = new Attribute("","Attribute","",genAtt.OwnerDocument);            
            att.Attribute_Name = AttributeName;
            att.Ar_Attribute_Name = AttributeArabicName;
            att.Prop = AttribiteProp;
            att.Prompt = AttributePrompt;
            att.Ar_Prompt = AttributeArabicPrompt;
            att.Value = AttributeValue;
            att.Ar_Value = AttributeArabicValue;
            att.Cpt = AttribueCpt;
            att.Type = AttributeType;
            genAtt.AppendChild(att);
        }
        /// <summary>
        /// Conditional attributes carry only a name and a value, and entries with the same name but
        /// different values can coexist; the Value overloads of select and delete tell them apart.
        /// </summary>
        public void AddAttribute(Attributes ConAtt, string AttributeName, string AttributeValue)
        {
            Attribute att = new Attribute("", "Attribute", "", ConAtt.OwnerDocument);
            att.Attribute_Name = AttributeName;
            att.Value=AttributeValue;
            ConAtt.AppendChild(att);
        }
        /******************Delete*************/
       
        public void DeleteAttribute(GeneralAttribute gen, string attributeName)
        {
            // Deletes the first general attribute with this Name, clearing its children before
            // detaching it.
            Attribute att = (Attribute)gen.SelectSingleNode("Attribute[@Name=" + XPathUtil.XPathLiteral(attributeName) + "]");
           if(att !=null)
           {
            att.RemoveAll();
            att.ParentNode.RemoveChild(att);
           }
        }
        public void DeleteConAttribute(Attributes ConAtt, string attributeName)
        {
            // Removes the first conditional attribute with this Name, whatever its Value, together
            // with its Conditions.
            Attribute att = (Attribute)ConAtt.SelectSingleNode("Attribute[@Name=" + XPathUtil.XPathLiteral(attributeName) + "]");

            if (att != null)
            {
                att.RemoveAll();
                att.ParentNode.RemoveChild(att);
            }
        }
        public void DeleteConAttribute(Attributes ConAtt, string attributeName,string AttributeValue)
        {
            // Removes only the entry whose Name and Value both match.
            Attribute att = (Attribute)ConAtt.SelectSingleNode(
                "Attribute[@Name=" + XPathUtil.XPathLiteral(attributeName) +"]" + "[@Value="
                  + XPathUtil.XPathLiteral(AttributeValue) + "]");

            if (att != null)
            {
                att.RemoveAll();
                att.ParentNode.RemoveChild(att);
            }
        }
/******************Change*************/
        public void ChangeAttributeData
            (GeneralAttribute gen, string OLd_En_Name, string New_En_Name,
            string Old_ArabicName, string New_ArabicName
            , string Old_Prop, string New_Prop, string Old_En_Prompt, string New_En_Prompt
            , string Old_Ar_Prompt, string New_Ar_Prompt
            , string Old_En_value, string New_En_value
            , string Old_Ar_value, string New_Ar_value
            , string Old_Type,string New_Type
            , string Old_Cpt,string New_Cpt)
                    {
                        // The attribute is found by its English name, and each of the nine fields
                        // is replaced only if its current value equals the old value given.
                        // Passing a non-matching old value therefore leaves that field as it is.
                        Attribute att =(Attribute) gen.SelectSingleNode("Attribute[@Name="
                           + XPathUtil.XPathLiteral(OLd_En_Name) + "]");
               
                
               
           if(att !=null)
           {
               if (att.Ar_Attribute_Name == Old_ArabicName)
                    att.Ar_Attribute_Name = New_ArabicName;
               if (att.Attribute_Name == OLd_En_Name)
                    att.Attribute_Name  = New_En_Name;
                if (att.Prompt == Old_En_Prompt)
                    att.Prompt = New_En_Prompt;
                if (att.Ar_Prompt == Old_Ar_Prompt)
                    att.Ar_Prompt = New_Ar_Prompt;
                if (att.Prop == Old_Prop)
                    att.Prop = New_Prop;
               
               if (att.Value == Old_En_value)
                    att.Value = New_En_value;
                if (att.Ar_Value == Old_Ar_value)
                    att.Ar_Value = New_Ar_value;
                if (att.Type == Old_Type)
                    att.Type = New_Type;
                if (att.Cpt == Old_Cpt)
                    att.Cpt = New_Cpt;
                
           }
         }
        /// <summary>
        /// Appends a GeneralAttribute container, which the general AddAttribute overload needs.
        /// </summary>
        public void AddGeneralAttribute(Variety VarietyObject)
        {
           GeneralAttribute gen = new GeneralAttribute("","GeneralAttribute","",VarietyObject.OwnerDocument);
           VarietyObject.AppendChild(gen);
         
        }
        public XmlNodeList GetGeneralAttributeNodeList(string VarietyName)
        {
            // General attributes of every variety with this name anywhere in the document.
            return this.DocumentElement.SelectNodes("//Variety[@Name=" + XPathUtil.XPathLiteral(VarietyName) +"]/GeneralAttribute/Attribute");
        
        }
        /// <summary>
        /// Table with one column per general attribute field; positions 0 to 8 below fill Name,
        /// ArabicName, Prop, Prompt, ArPrompt, Value, ArValue, Cpt and Type in that order.
        /// </summary>
        public DataTable GetGeneralAttributes(string VarietyName)
        {
       
            DataTable tbGenAtt = new DataTable();
                tbGenAtt.Columns.Add("Name");//Attribute name
                tbGenAtt.Columns.Add("ArabicName");
                tbGenAtt.Columns.Add("Prop");
                tbGenAtt.Columns.Add("Prompt");
                tbGenAtt.Columns.Add("ArPrompt");
                tbGenAtt.Columns.Add("Value");
                tbGenAtt.Columns.Add("ArValue");
                tbGenAtt.Columns.Add("Cpt");
                tbGenAtt.Columns.Add("Type");  

                XmlNodeList attributesList= GetGeneralAttributeNodeList(VarietyName);
                    for(int i=0; i< attributesList.Count; i++)
                    {
                        DataRow row = tbGenAtt.NewRow();
                        row[0] = ((Attribute)attributesList[i]).Attribute_Name;
                        row[1] = ((Attribute)attributesList[i]).Ar_Attribute_Name;
                        row[2] = ((Attribute)attributesList[i]).Prop;                       
                        row[3] = ((Attribute)attributesList[i]).Prompt;                       
                        row[4] = ((Attribute)attributesList[i]).Ar_Prompt;
                        row[5] = ((Attribute)attributesList[i]).Value;
                        row[6] = ((Attribute)attributesList[i]).Ar_Value;
                        row[7] = ((Attribute)attributesList[i]).Cpt;
                        
                        row[8] = ((Attribute)attributesList[i]).Type;
                        
                            tbGenAtt.Rows.Add(row);
                    }
                    return tbGenAtt;
            }  
    /************************ConditionalAttribute*****************/
        public void AddConditionalAttribute(Variety VarietyObject)
        {
           // Appends an Attributes container for conditional attributes.
           Attributes Att = new Attributes("", "Attributes", "", VarietyObject.OwnerDocument);
           VarietyObject.AppendChild(Att);
         
        }
       
       public XmlNodeList GetConditionalAttributeNodeList(string VarietyName)
        {
            // Conditional attributes of every variety with this name anywhere in the document.
            return this.DocumentElement.SelectNodes("//Variety[@Name=" + XPathUtil.XPathLiteral(VarietyName) +"]/Attributes/Attribute");
        
        }
       public XmlNodeList GetConditionNodeList(Attributes ConditionalAttributeObject,string attName)
       {
            // Relative to the given container, this returns the conditions of every Attribute
            // there with this Name, so same-named attributes with different values contribute
            // their conditions together.
            return ConditionalAttributeObject.SelectNodes(
            "Attribute[@Name=" + XPathUtil.XPathLiteral(attName)	+ "]/Conditions/Condition"
         );

       }
       public Attributes SelectConditionalAttributeNode(Variety varObject)
       {
           // Same lookup as SelectConditionalAttribute, returning null when absent.
           Attributes conAtt = (Attributes)varObject.SelectSingleNode("Attributes");
           if (conAtt != null)
           {
               return conAtt;
           }
           return null;
         
       
        }
       /// <summary>
       /// Table of Cpt, Prop, Operator and Value for each condition found; empty when the attribute
       /// has no Conditions.
       /// </summary>
       public DataTable GetConditionalAtt(Attributes ConditionalAttributeObject, string attName)
        {
       
          DataTable tbConAtt = new DataTable();
                tbConAtt.Columns.Add("Cpt");//Attribute Component
                tbConAtt.Columns.Add("Prop");//Attribute Attribute
                tbConAtt.Columns.Add("Operator");                
                tbConAtt.Columns.Add("Value");

                XmlNodeList attributesList = GetConditionNodeList(ConditionalAttributeObject,attName);
                    for(int i=0; i< attributesList.Count; i++)
                    {
                        DataRow row = tbConAtt.NewRow();
                        row[0] = ((Condition)attributesList[i]).Cpt;
                        row[1] = ((Condition)attributesList[i]).Prop;
                        row[2] = ((Condition)attributesList[i]).Operator;                        
                        row[3] = ((Condition)attributesList[i]).Value;
                        
                        tbConAtt.Rows.Add(row);
                    }
                    return tbConAtt;
            }  
          
         
      /// <summary>
      /// Name and Value of every conditional attribute of the named variety.
      /// </summary>
      public DataTable GetConditionalAttributes(string VarietyName)
        {
       
            DataTable tbGenAtt = new DataTable();
                tbGenAtt.Columns.Add("Name");
                tbGenAtt.Columns.Add("Value");
            XmlNodeList attributesList = GetConditionalAttributeNodeList(VarietyName);
                    for(int i=0; i< attributesList.Count; i++)
                    {
                        DataRow row = tbGenAtt.NewRow();
                        row[0] = ((Attribute)attributesList[i]).Attribute_Name;
                        row[1] = ((Attribute)attributesList[i]).Value;
                        tbGenAtt.Rows.Add(row);
                    }
                    return tbGenAtt;
            }        
    /// <summary>
    /// The argument is matched against the variety's Name attribute exactly as in
    /// GetConditionalAttributes; only the first column differs, holding the Arabic attribute name.
    /// </summary>
    public DataTable GetConditionalAttributesAr(string VarietyArName)
        {
            DataTable tbGenAtt = new DataTable();
                tbGenAtt.Columns.Add("Name");
                tbGenAtt.Columns.Add("Value");
            XmlNodeList attributesList = GetConditionalAttributeNodeList(VarietyArName);
                    for(int i=0; i< attributesList.Count; i++)
                    {
                        DataRow row = tbGenAtt.NewRow();
                        row[0] = ((Attribute)attributesList[i]).Ar_Attribute_Name;
                        row[1] = ((Attribute)attributesList[i]).Value;
                        tbGenAtt.Rows.Add(row);
                    }
                    return tbGenAtt;
            }

        
        /************Conditions ******************/
        public void AddConditionsNode(Attribute AttributeObject)
        {
        // Appends a Conditions container to an attribute; selectConditions then returns it for
        // AddCondition.
        Conditions cons = new Conditions("","Conditions","",AttributeObject.OwnerDocument);
        AttributeObject.AppendChild(cons);
         
        }
public Conditions selectConditions(Attribute AttributeObject)
        {
         // Returns the first Conditions child of the attribute, or null.
         Conditions cons = (Conditions)AttributeObject.SelectSingleNode("Conditions");
         if (cons != null)
           {
              return cons;
             }
              return null;
        }
        /********Select********/
        public Country SelectCountry_Con(string Country_Name)
        {
            // Same lookup as SelectCountry_Var.
            Country cn = (Country)this.DocumentElement.SelectSingleNode("//Country[@Name=" + XPathUtil.XPathLiteral(Country_Name) + "]");
            if (cn != null)
            {
                return cn;
            }
            return null;
        }
        public Region SelectRegion_Con(Regions RegionsObject,string Region_Name)
        {
            // Returns the region with this Name within one Regions container, or null.
            Region rn = (Region)RegionsObject.SelectSingleNode("Region[@Name=" + XPathUtil.XPathLiteral(Region_Name) + "]");
            if (rn != null)
            {
                return rn;
            }
            return null;
        }
        public Variety SelectVariety_con(string Variety_Name)
        {
            // Same lookup as SelectVariety: the first variety with this name in the whole
            // document.
            Variety vr = (Variety)this.DocumentElement.SelectSingleNode("//Variety[@Name=" + XPathUtil.XPathLiteral(Variety_Name) + "]");
            if (vr != null)
            {
                return vr;
            }
            return null;
        }
    public void AddCondition(Conditions ConAtt, 
          string ConCpt, string ConProp, 
          string ConOperator,  string ConValue)
        {
            // Builds a condition from component, property, operator and value and appends it last.
            Condition con = new Condition("","Condition","",ConAtt.OwnerDocument);
            con.Cpt = ConCpt ;                   
            con.Prop = ConProp;
            con.Operator = ConOperator;
            con.Value = ConValue;
            ConAtt.AppendChild(con);
        }
   public void DeleteCondition(Conditions ConAtt, string CptName)
            {
               // Conditions are keyed by Cpt, not Name, and only the first condition with this Cpt
               // is deleted.
               Condition cons = (Condition)ConAtt.SelectSingleNode("Condition[@Cpt=" + XPathUtil.XPathLiteral(CptName) + "]");
           if(cons !=null)
           {
               cons.RemoveAll();
               cons.ParentNode.RemoveChild(cons);
           }
        }
    public void EditCondition(Conditions cons, 
        string Old_Cpt, string New_Cpt,
         string Old_Prop, string New_Prop,
         string Old_Operator, string New_Operator,
         string Old_value, string New_value)
        {
               // Found by its current Cpt; each of the four fields then follows the same
               // compare-and-replace rule as ChangeAttributeData.
               Condition cond =(Condition) cons.SelectSingleNode("Condition[@Cpt=" + XPathUtil.XPathLiteral(Old_Cpt) + "]");
           
                
               
           if(cond !=null)
           {
               if (cond.Cpt == Old_Cpt) 
                    cond.Cpt = New_Cpt;
               if (cond.Prop == Old_Prop)
                    cond.Prop = New_Prop;
                if (cond.Operator == Old_Operator)
                    cond.Operator = New_Operator;
                if (cond.Value == Old_value)
                    cond.Value = New_value;          
                
           }
         }
}
}

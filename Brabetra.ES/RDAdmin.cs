/*
 * Keeps a user list in an XML file and manages project folders on disk. The constructor creates
 * the file with an empty Root/Users skeleton when it is missing, and loads it once. Each user
 * method then finds the Users element again, walks its User children by index, edits attributes in
 * memory and saves the whole document back to the same path after each change. Passwords reach
 * disk only as hashes: adding, updating and changing a password all go through hashPass, and every
 * check goes through passMatches. The static folder helpers report outcomes as bool or small
 * integer codes instead of throwing, and project creation builds on Copy_Directory.
 */
using System;
using System.Xml;
using System.Data;
using System.IO;
using System.Security.Cryptography;

namespace Brabetra.ES
{
		public class RdAdmin
		{
			/// <summary>
			/// In-memory copy of the users file; edits reach disk only through the Save calls.
			/// </summary>
			private XmlDocument users;
			private string usersFile;
			private XmlNode root ;
			/// <summary>
			/// Scratch reference that each user method reassigns at its start, so no call depends
			/// on a value left by another call.
			/// </summary>
			private XmlNode currUsers ;
			
			/// <summary>
			/// Creating the file when it is absent gives Load a well-formed document. An existing
			/// file is loaded as it is, so it must already contain Root/Users, or the later lookups
			/// find nothing.
			/// </summary>
			public RdAdmin(string  usersFilePath)
			{
				
				this.usersFile = usersFilePath;
				users = new XmlDocument();
				if (!File.Exists(usersFilePath))
				{
					using (StreamWriter sw = File.CreateText(usersFilePath)) 
					{
						sw.Write("<Root>");
						sw.Write("<Users>");
						sw.WriteLine("</Users>");	
						sw.WriteLine("</Root>");	
						sw.Close();
					}
				}

				users.Load(usersFilePath);
				root = users.DocumentElement;
			}

			// Passwords are kept in the Pass attribute as a salted PBKDF2 (SHA-256) hash: "salt:hash", both Base64
			private static string hashPass(string pass)
			{
				// Each call draws a fresh 16-byte random salt, so hashing the same password twice
				// gives different strings. The 10000 iterations, SHA-256 and the 32-byte output
				// must match passMatches exactly, or stored hashes stop verifying.
				using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(pass, 16, 10000, HashAlgorithmName.SHA256))
					return Convert.ToBase64String(kdf.Salt) + ":" + Convert.ToBase64String(kdf.GetBytes(32));
			}

			/// <summary>
			/// Derives the key again with the stored salt and compares the Base64 text. Base64
			/// never contains ':', so a well-formed value splits into exactly two parts; any other
			/// shape, such as an empty Pass, returns false.
			/// </summary>
			private static bool passMatches(string stored, string pass)
			{
				string[] parts = stored.Split(':');
				if (parts.Length != 2)
					return false;
				using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(pass, Convert.FromBase64String(parts[0]), 10000, HashAlgorithmName.SHA256))
					return Convert.ToBase64String(kdf.GetBytes(32)) == parts[1];
			}

			
			public DataTable getUsers()
			{
				// Each User element must carry all six attributes, because a missing one makes the
				// attribute lookup null. The pass column holds the stored salt:hash string, not
				// the password.
				XmlNodeList userlist = root.SelectSingleNode("//Root/Users").ChildNodes;
				
				DataTable table = new DataTable(); 
				table.Columns.Add("user"); 
				table.Columns.Add("pass"); 
				table.Columns.Add("email"); 
				table.Columns.Add("country"); 
				table.Columns.Add("region"); 
				table.Columns.Add("level"); 

				DataRow row;
				// Add Data Rows to the Table
				foreach(XmlNode u in  userlist)
				{
					row = table.NewRow();
					row["user"]		= u.Attributes["Name"].Value;
					row["pass"]		= u.Attributes["Pass"].Value;
					row["email"]	= u.Attributes["EMail"].Value;
					row["country"]	= u.Attributes["Country"].Value;
					row["region"]	= u.Attributes["Region"].Value;
					row["level"]	= u.Attributes["Level"].Value;
					table.Rows.Add(row);
				}
				return table;
			}
			
			/// <summary>
			/// userData is positional: 0 name, 1 plain password, 2 level, 3 e-mail, 4 country, 5
			/// region, so it needs at least six entries. When the name is taken, the method returns
			/// false without writing.
			/// </summary>
			public bool   addUser(string [] userData)
			{
				currUsers = root.SelectSingleNode("//Root/Users");
				// Check Duplication
				if(currUsers.HasChildNodes )
				{
					for(int i =0; i<currUsers.ChildNodes.Count ;i++)
					{
						// Only this check trims names, on both sides, so ' ann' is refused as a
						// duplicate of 'ann'. The other lookups compare names exactly.
						if(currUsers.ChildNodes[i].Attributes["Name"].Value.ToString().Trim() == userData[0].Trim())
							return false;
					}
				}
				XmlElement  newUser =users.CreateElement("","User","");
				// All six attributes are created empty first so that the indexer assignments below
				// find them; this order is the attribute order written to the file.
				XmlAttribute userAtt = newUser.SetAttributeNode("Name","");
				userAtt = newUser.SetAttributeNode("Pass","");
				userAtt = newUser.SetAttributeNode("Level","");
				userAtt = newUser.SetAttributeNode("EMail","");
				userAtt = newUser.SetAttributeNode("Country","");
				userAtt = newUser.SetAttributeNode("Region","");

				newUser.Attributes["Name"].Value = userData[0];
				newUser.Attributes["Pass"].Value = hashPass(userData[1]);
				newUser.Attributes["Level"].Value = userData[2];
				newUser.Attributes["EMail"].Value = userData[3];
				newUser.Attributes["Country"].Value = userData[4];
				newUser.Attributes["Region"].Value = userData[5];
				
				currUsers.AppendChild(newUser);
				// The whole document is rewritten after each successful add.
				users.Save(usersFile);
				return true;
			}
			/// <summary>
			/// Removes only the first User whose name matches exactly, then saves; returns false
			/// when no name matches.
			/// </summary>
			public bool   delUser(string userName)
			{
				currUsers = root.SelectSingleNode("//Root/Users");
				if(currUsers.HasChildNodes )
				{
					for(int i =0; i<currUsers.ChildNodes.Count ;i++)
					{
						if(currUsers.ChildNodes[i].Attributes["Name"].Value.ToString() == userName)
						{
							currUsers.RemoveChild(currUsers.ChildNodes[i]);
							users.Save(usersFile);
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Finds the user by userName and ignores userData[0], so the name is never changed
			/// here. userData[1] is always hashed again, so callers must pass the plain password
			/// even when it is not meant to change.
			/// </summary>
			public bool   updateUser(string [] userData, string userName)
			{
				currUsers = root.SelectSingleNode("//Root/Users");
				if(currUsers.HasChildNodes )
				{
					for(int i =0; i<currUsers.ChildNodes.Count ;i++)
					{
						if(currUsers.ChildNodes[i].Attributes["Name"].Value.ToString() == userName)
						{
							
							currUsers.ChildNodes[i].Attributes["Pass"].Value = hashPass(userData[1]);
							currUsers.ChildNodes[i].Attributes["Level"].Value = userData[2];
							currUsers.ChildNodes[i].Attributes["EMail"].Value = userData[3];
							currUsers.ChildNodes[i].Attributes["Country"].Value = userData[4];
							currUsers.ChildNodes[i].Attributes["Region"].Value = userData[5];
							users.Save(usersFile);
							return true;
						}
					}
				}
				return false;
			}
			
			/// <summary>
			/// A name match with a wrong password does not stop the loop, so true means that some
			/// entry with exactly that name accepts the password.
			/// </summary>
			public bool verifyUserPass(string userName, string pass)
			{
				currUsers = root.SelectSingleNode("//Root/Users");
				if(currUsers.HasChildNodes )
				{
					for(int i =0; i<currUsers.ChildNodes.Count ;i++)
						if(currUsers.ChildNodes[i].Attributes["Name"].Value.ToString() == userName)
							if(passMatches(currUsers.ChildNodes[i].Attributes["Pass"].Value.ToString(), pass))
							return true;
				}
				return false;
			}

			/// <summary>
			/// Writes a new salted hash only when oldPass verifies. A wrong old password or an
			/// unknown name leaves the file untouched and returns false.
			/// </summary>
			public bool changePass(string userName, string oldPass, string newPass)
			{
				currUsers = root.SelectSingleNode("//Root/Users");
				if(currUsers.HasChildNodes )
				{
					for(int i =0; i<currUsers.ChildNodes.Count ;i++)
						if(currUsers.ChildNodes[i].Attributes["Name"].Value.ToString() == userName)
							if(passMatches(currUsers.ChildNodes[i].Attributes["Pass"].Value.ToString(), oldPass))
						{
							currUsers.ChildNodes[i].Attributes["Pass"].Value = hashPass(newPass);
							users.Save(usersFile);
							return true;
						}
				}
				return false;
			}
			/// <summary>
			/// Returns null, not an empty string, for an unknown user name.
			/// </summary>
			public  string getUserCountry(string userName)
			{
				currUsers = root.SelectSingleNode("//Root/Users");
				if(currUsers.HasChildNodes )
				{
					for(int i =0; i<currUsers.ChildNodes.Count ;i++)
						if(currUsers.ChildNodes[i].Attributes["Name"].Value.ToString() == userName)
							return (currUsers.ChildNodes[i].Attributes["Country"].Value.ToString()); 
				}
				return null;
			}

			/// <summary>
			/// Same lookup as getUserCountry; returns the raw Level text, or null for an unknown
			/// user.
			/// </summary>
			public  string getUserLevel(string userName)
			{
				currUsers = root.SelectSingleNode("//Root/Users");
				if(currUsers.HasChildNodes )
				{
					for(int i =0; i<currUsers.ChildNodes.Count ;i++)
						if(currUsers.ChildNodes[i].Attributes["Name"].Value.ToString() == userName)
							return (currUsers.ChildNodes[i].Attributes["Level"].Value.ToString()); 
				}
				return null;
			}
			
			/// <summary>
			/// With overwrite true, an existing destination is deleted and recreated first. With
			/// false, CreateDir returns 1 and the copy goes into the existing folder, replacing
			/// files with the same names. Only code 2, a failed delete or create, stops the copy.
			/// Subfolders are copied through the two-argument overload, so the flag applies only to
			/// the top level.
			/// </summary>
			public static bool Copy_Directory(string SourcePath, string DestPath, bool overwrite)
			{
				try
				{
					if (Directory.Exists(SourcePath))
					{
						if (CreateDir(DestPath,overwrite) == 2)
							return false;
				 
						string[] Files = Directory.GetFiles(SourcePath);
						string[] Dirs = Directory.GetDirectories(SourcePath);				
						string entry;
						int pos =  SourcePath.Length;
						for (int i = 0;i<Files.Length;i++)
						{
							// Substring(pos) keeps the part of each full path after SourcePath; it
							// is appended under DestPath so the copy mirrors the source layout.
							entry = DestPath + Path.DirectorySeparatorChar + Files[i].Substring(pos);
							File.Copy(Files[i], entry, true);
						}
						for (int i=0; i<Dirs.Length;i++)
						{
							entry = DestPath  + Path.DirectorySeparatorChar + Dirs[i].Substring(pos);
							Directory.CreateDirectory(entry);
							Copy_Directory(Dirs[i], entry);
						}
						return true;
					}
					else
						return false;
				}
				catch (Exception)
				{
					// An IO or access error partway through returns false and leaves in place
					// whatever was already copied.
					return false;					
				}
			}

			/// <summary>
			/// Deletes nothing: it creates the destination if missing and overwrites files. Returns
			/// false when the source folder does not exist or any step throws.
			/// </summary>
			public static bool Copy_Directory(string SourcePath, string DestPath)
			{
				try
				{
					if (Directory.Exists(SourcePath))
					{
						if(!Directory.Exists(DestPath))
						{
							Directory.CreateDirectory(DestPath);
						}
						string[] Files = Directory.GetFiles(SourcePath);
						string[] Dirs = Directory.GetDirectories(SourcePath);				
						string entry;
						int pos =  SourcePath.Length;
						for (int i = 0;i<Files.Length;i++)
						{
							entry = DestPath + Path.DirectorySeparatorChar + Files[i].Substring(pos);
							File.Copy(Files[i], entry, true);
						}
						for (int i=0; i<Dirs.Length;i++)
						{
							entry = DestPath  + Path.DirectorySeparatorChar + Dirs[i].Substring(pos);
							Directory.CreateDirectory(entry);
							Copy_Directory(Dirs[i], entry);
						}
						return true;
					}
					else
						return false;
				}
				catch (Exception)
				{
					return false;					
				}
			}

			public static int DeleteProject(string ProjectPath)
			{
				// IF Project Exist then delete it
				// Return : 0 Done, 1 if project not exist, 2 if cannot delete
				if (Directory.Exists(ProjectPath))
				{
					// The recursive delete removes the folder with all its contents; any
					// exception, such as one from a file in use, maps to code 2.
					try
					{
						// Try to delete
						Directory.Delete(ProjectPath,true);
						return 0;
					}
					catch(Exception)
					{
						return 2;
					}
				}
				else
					return 1; // not exist
				
			}

			public static int CreateDir(string DirPath, bool deleteOld)
			{
				// create directory. if  exist and  delete old = true; delete old
				if (deleteOld)
					if (Directory.Exists(DirPath))
					{
						try
						{
							Directory.Delete(DirPath, true); 
						}
						catch(Exception)
						{
							return 2;
						}
					}
				
				// Also reached after a successful delete, so with deleteOld true the result is 0
				// unless the create fails. Code 1 occurs only when an existing folder was kept.
				if (!Directory.Exists(DirPath))
				{
					try
					{
						Directory.CreateDirectory(DirPath);
						return 0;
					}
					catch(Exception)
					{
						return 2;
					}
				}
				else
					return 1; // already exist
				
			}

			public static int CreateNewProject(string ProjectName, string ProjectPath, string TemplatePath)
			{
				// Create a new project based on a template
				// Return : 0 : done
				// Return : 1 : ProjectPath not exist
				// Return : 2 : Project already exist
				// Return : 3 : Some problem happens (IO)

				if (Directory.Exists(ProjectPath))
				{
					{
						// For ProjectPath p and ProjectName demo, the project folder is p, a
						// separator, then demo; if that folder exists at all, the result is code
						// 2.
						if (Directory.Exists(ProjectPath +  Path.DirectorySeparatorChar + ProjectName))
							return 2; // Project Aleardy Exist
						else
						{
							// A missing template returns 3, the same code as an IO failure.
							if (Directory.Exists(TemplatePath))
							{
								// Create Project and copy template to it
								try
								{
									// The folder is created before the copy and stays if the copy
									// fails, so a retry then gets code 2.
									Directory.CreateDirectory( ProjectPath + Path.DirectorySeparatorChar + ProjectName);
									if (!Copy_Directory(TemplatePath, ProjectPath +  Path.DirectorySeparatorChar + ProjectName))
										return 3;
									return 0;
								}
								catch(Exception)
								{
									return 3;
								}		
							}
							else
								return 3;
						}
					}
				}
				else
					return 1; // not exist
			}
			
			/// <summary>
			/// Same checks, steps and return codes as CreateNewProject.
			/// </summary>
			public static int CreateNewProjectBackEnd(string ProjectName, string ProjectPath, string TemplatePath)
			{
				// Create a new project based on a template
				// Return : 0 : done
				// Return : 1 : ProjectPath not exist
				// Return : 2 : Project already exist
				// Return : 3 : Some problem happens (IO)

				if (Directory.Exists(ProjectPath))
				{
					{
						if (Directory.Exists(ProjectPath +  Path.DirectorySeparatorChar + ProjectName))
							return 2; // Project Aleardy Exist
						else
						{
							if (Directory.Exists(TemplatePath))
							{
								// Create Project and copy template to it
								try
								{
									Directory.CreateDirectory( ProjectPath + Path.DirectorySeparatorChar + ProjectName);
									if (!Copy_Directory(TemplatePath, ProjectPath +  Path.DirectorySeparatorChar + ProjectName))
										return 3;
									return 0;
								}
								catch(Exception)
								{
									
									return 3;
								}		
							}
							else
								return 3;
						}
					}
				}
				else
					return 1; // not exist
			}			

		
			/// <summary>
			/// Ensures that userPath/crop/country exists. Files are copied only when the country
			/// folder is newly created, so an existing folder is never refreshed. Only top-level
			/// files of sourcePath are copied, without overwrite, and any exception passes to the
			/// caller.
			/// </summary>
			public void filesCheck(string sourcePath, string country, string crop, string userPath)
			{
				// check crop folder
				string userAEGTFolder = userPath + Path.DirectorySeparatorChar + crop;
				if(! Directory.Exists(userAEGTFolder))
					Directory.CreateDirectory(userAEGTFolder); 

				// check country folder
				string countryFolder = userPath + Path.DirectorySeparatorChar + crop + Path.DirectorySeparatorChar + country;
				if(! Directory.Exists(countryFolder))
				{
					Directory.CreateDirectory(countryFolder); 
					string [] sourceFiles = Directory.GetFiles(sourcePath);
					int pos =  sourcePath.Length;
					string destFile;
					for(int i = 0; i<sourceFiles.Length; i++)
					{
						destFile = countryFolder + Path.DirectorySeparatorChar + sourceFiles[i].Substring(pos);
						File.Copy(sourceFiles[i], destFile);
					}
				}
		}
	
		}
}

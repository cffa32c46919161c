using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.Serialization;
using Garrano.Log.UT;

namespace BimManager.Core.UT.Generic
{
    public class Cls_Xml_Util
    {
        /// <summary>
        /// Atualiza ou cria nos de acordo com o caminho especificado
        /// </summary>
        /// <param name="xDocument">Documento</param>
        /// <param name="xElementPath">Caminho no formato node/node[@attribute='value']</param>
        /// <param name="attribute">Atributo especial que serviria para controle de exceçao</param>
        /// <param name="value">Valor do atributo especial</param>
        /// <returns></returns>
        public static XDocument EnsureUpdateAttribute(XDocument xDocument, string xElementPath, string attribute, string value)
        {
            var updatePath = $"{xElementPath}[@{attribute}='{value}']";

            return EnsureUpdateAttribute(xDocument, updatePath);


        }
        /// <summary>
        /// Atualiza ou cria nos de acordo com o caminho especificado
        /// </summary>
        /// <param name="xDocument"></param>
        /// <param name="updatePath">Caminho no formato node/node[@attribute="value"]</param>
        /// <returns></returns>
        public static XDocument EnsureUpdateAttribute(XDocument xDocument, string updatePath)
        {
            XElement? currentElement = xDocument.Root;

            var paths = Regex.Split(updatePath, @"(?<!\[[^\]]*)/").Skip(1).ToArray();

            try
            {

                foreach (var node in paths)
                {
                    //Identifica o nome do no
                    var nodeName = node.Split('[')[0];


                    var currentNode = currentElement.Element(nodeName);

                    //Identifica se o caminho informado é por ID
                    var bHasId = node.Contains("[@Id=");

                    //Identifica se é por Atributo
                    var bHasAttribute = node.Contains("[") && node.Contains("]");

                    var attributeName = string.Empty;
                    var attributeValue = string.Empty;

                    //Referencia de no
                    if (bHasAttribute)
                    {
                        var attribute = node.Split('[', ']')[1];

                        attributeName = attribute.Split('=')[0].Replace("@", string.Empty).Trim();
                        //Valor apos o primeiro '=', sem as aspas que o delimitam
                        attributeValue = attribute.Split('=', 2)[1].Trim();
                        if (attributeValue.Length > 1 && attributeValue[0] == '\'' && attributeValue[^1] == '\'')
                            attributeValue = attributeValue[1..^1];
                    }


                    var attributeExist = (bHasId && currentElement.Elements(nodeName).Any(x => x.Attribute(attributeName)?.Value == attributeValue));

                    //Seleciona o elemento existente com o Id informado
                    if (bHasId && attributeExist)
                        currentNode = currentElement.Elements(nodeName).First(x => x.Attribute(attributeName)?.Value == attributeValue);


                    //Se for Node simples (por Id)
                    //Cria o Node se nao existir
                    if (!bHasId && currentNode == null)
                    {
                        currentNode = new XElement(nodeName);
                        currentElement.Add(currentNode);
                    }


                    //Atualiza o valor do atributo
                    if (!bHasId && bHasAttribute)
                    {
                        var currentAttribute = currentNode.Attribute(attributeName);

                        if (currentAttribute != null)
                            currentAttribute.Value = attributeValue;
                        else
                            currentNode.Add(new XAttribute(attributeName, attributeValue));

                    }

                    // Caso de multiplos itens identificados pelo atributo ID
                    // Cria o novo elemento caso não exista 
                    if (bHasId && !attributeExist)
                    {
                        currentNode = new XElement(nodeName);
                        currentNode.Add(new XAttribute(attributeName, attributeValue));
                        currentElement.Add(currentNode);
                    }

                    //Continua o caminho 
                    currentElement = currentNode;


                }

                return xDocument;
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex);
            }
            return null;

        }
    }
}

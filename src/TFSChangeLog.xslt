<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the release notes XML into an HTML page with a table of its change sets. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" encoding="utf-8" />
  <xsl:template match="/ReleaseNotes">
    <html>
      <head>
        <title>Release Notes - <xsl:value-of select="Project" /></title>
      </head>
      <body>
        <h1>Release Notes</h1>
        <p>Server: <xsl:value-of select="Server" /><br />
          Team Project: <xsl:value-of select="Project" /><br />
          Branch: <xsl:value-of select="Branch" /></p>
        <table border="1" cellpadding="4">
          <tr><th>ChangeSet</th><th>Owner</th><th>Date</th><th>Comment</th></tr>
          <xsl:for-each select="ChangeSet">
            <tr>
              <td><xsl:value-of select="Id" /></td>
              <td><xsl:value-of select="Owner" /></td>
              <td><xsl:value-of select="Date" /></td>
              <td><xsl:value-of select="Comment" /></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
